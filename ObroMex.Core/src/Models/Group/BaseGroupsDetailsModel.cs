/*
 * Shared group metadata holding the next group number.
 */
namespace ObroMex.Core.Models.Group
{
    public class BaseGroupsDetailsModel
    {
        public int NextGroupNumber { get; set; }
    }
}
