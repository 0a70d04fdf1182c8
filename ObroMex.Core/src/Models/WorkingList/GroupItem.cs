/*
 * Id and name of a group; deletion stays enabled unless EnableDelete is set false.
 */
namespace ObroMex.Core.Models.WorkingList
{
    public class GroupItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        
        public bool EnableDelete { get; set; } = true;
    }
}
