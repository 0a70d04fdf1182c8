/*
 * Calving event data: destination group id and name, ease, days in pregnancy, old and new
 * lactation numbers, and the newborns.
 */
using System.Collections.Generic;
using ObroMex.Core.Infra.Attributes;

namespace ObroMex.Core.Models.Events.Lactation
{
    public class CalvingEventModel : LactationEventModel
    {
        private List<NewbornsModel> _newborns;

        public int DestinationGroup { get; set; }

        [DispalyEvent("EventList_Ease")]
        public SelectableItemModel CalvingEase { get; set; }
        [DispalyEvent("EventList_DaysInPregnancy")]
        public int? DaysInPregnancy { get; set; }
        public string DestinationGroupName { get; set; }

        public int OldLactationNumber { get; set; }

        [DispalyEvent("EventList_DaysNewLactationNumber", IsDefault = true)]
        public int LactationNumber { get; set; }
        
        public List<NewbornsModel> Newborns
        {
            get => _newborns;
            // A null assignment stores an empty list instead, but the field starts null, so
            // Newborns reads null until it is first set.
            set => _newborns = value ?? new List<NewbornsModel>();
        }
    }
}
