/*
 * Minimal group reference: id, number and name.
 */
namespace ObroMex.Core.Models.Group
{
    public class LightGroupModel
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public string Name { get; set; }
    }
}
