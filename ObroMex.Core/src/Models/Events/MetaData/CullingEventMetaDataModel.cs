/*
 * Culling event metadata holding the culling reasons as SelectableItemModel items.
 */
namespace ObroMex.Core.Models.Events.MetaData
{
    using global::System.Collections.Generic;

    public class CullingEventMetaDataModel : BaseMetadataModel
    {
        public List<SelectableItemModel> CullingReason { get; set; }
    }
}
