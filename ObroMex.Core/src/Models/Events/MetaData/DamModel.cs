/*
 * Minimal dam reference: a numeric Id and a Name, with no behavior.
 */
namespace ObroMex.Core.Models.Events.MetaData
{
    public class DamModel
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
