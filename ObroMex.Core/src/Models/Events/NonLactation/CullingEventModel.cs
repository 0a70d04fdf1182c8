/*
 * Culling event whose only field, the CullingReason item, is its IsDefault DispalyEvent entry.
 */
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Models.Events.NonLactation
{
    public class CullingEventModel : NonLactationEventModel
    {
        [DispalyEvent("EventList_CullingReason", IsDefault = true)]
        public SelectableItemModel CullingReason { get; set; }
    }
}
