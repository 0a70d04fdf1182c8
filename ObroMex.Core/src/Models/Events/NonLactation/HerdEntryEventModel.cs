/*
 * Herd entry event whose displayed value is AnimalEntryStatus, a LactationStatuses value marked
 * with translate key pattern Enum_LactationStatuses_{0}.
 */
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Models.Events.NonLactation
{
    public class HerdEntryEventModel : NonLactationEventModel
    {
        [DispalyEvent("EventList_CowEntryStatus", IsDefault = true, TranslateKey = "Enum_LactationStatuses_{0}")]
        public LactationStatuses AnimalEntryStatus { get; set; }
    }
}
