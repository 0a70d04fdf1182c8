/*
 * Male animal to create, with optional Sire and DamCow numbers.
 */
namespace ObroMex.Core.Models.Cows
{
    public class NewMaleModel : AnimalModel
    {
        public int? Sire { get; set; }
        public int? DamCow { get; set; }
    }
}
