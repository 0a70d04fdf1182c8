/*
 * Wrapper whose only property is the breeding group metadata.
 */
namespace ObroMex.Core.Models.Group.Breeding
{
    public class GroupsBreedingMetaDataModel
    {
        public GroupsDetailsBreedingModel GroupMetadata { get; set; }
    }
}
