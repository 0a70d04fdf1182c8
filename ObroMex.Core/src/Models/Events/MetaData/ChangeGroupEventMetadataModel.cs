/*
 * Change-group event metadata holding a list of GroupsMetaDataModel entries.
 */
namespace ObroMex.Core.Models.Events.MetaData
{
    using global::System.Collections.Generic;

    public class ChangeGroupEventMetadataModel : BaseMetadataModel
    {
        public List<GroupsMetaDataModel> Groups { get; set; }
    }
}
