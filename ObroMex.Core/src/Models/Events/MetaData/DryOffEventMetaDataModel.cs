/*
 * Dry-off event metadata holding a list of GroupsMetaDataModel entries.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class DryOffEventMetaDataModel : BaseMetadataModel
    {
        public List<GroupsMetaDataModel> Groups { get; set; }
    }
}
