/*
 * Metadata for weaning events: the list of groups.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class WeaningEventMetadataModel : BaseMetadataModel
    {
        public List<GroupsMetaDataModel> Groups { get; set; }
    }
}
