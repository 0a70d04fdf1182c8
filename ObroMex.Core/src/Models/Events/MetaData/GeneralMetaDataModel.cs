/*
 * Selectable description items for general events; unlike the sibling metadata models, it carries
 * no EventType.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class GeneralMetaDataModel
    {
        public List<SelectableItemModel> Descriptions { get; set; }
    }
}
