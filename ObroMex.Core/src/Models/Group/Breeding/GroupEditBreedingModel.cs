/*
 * Breeding group edit data that adds a heat index threshold.
 */
namespace ObroMex.Core.Models.Group.Breeding
{
    public class GroupEditBreedingModel : BaseGroupEditModel
    {
        public int HeatIndexThreshold { get; set; }
    }
}
