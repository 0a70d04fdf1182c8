/*
 * Calving event metadata: calving ease choices plus one group list for the cow and one for
 * newborns.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class CalvingEventMetaDataModel : BaseMetadataModel
    {
        /// <summary>
        /// All three lists start empty, so a new instance exposes no null lists until something
        /// assigns null.
        /// </summary>
        public CalvingEventMetaDataModel()
        {
            CalvingEase = new List<SelectableItemModel>();
            CowGroups = new List<GroupsMetaDataModel>();
            NewbornsGroups = new List<GroupsMetaDataModel>();
        }

        public List<SelectableItemModel> CalvingEase { get; set; }

        public List<GroupsMetaDataModel> CowGroups { get; set; }

        public List<GroupsMetaDataModel> NewbornsGroups { get; set; }
    }
}
