/*
 * Wrapper whose only property is the finishing group metadata.
 */
namespace ObroMex.Core.Models.Group.Finishing
{
    public class GroupsFinisingMetaDataModel
    {
        public GroupsDetailsFinishingModel GroupMetadata { get; set; }
    }
}
