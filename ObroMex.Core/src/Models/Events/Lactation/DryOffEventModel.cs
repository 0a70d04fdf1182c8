/*
 * Dry-off event with a destination group id and optional days in pregnancy shown as the default
 * field.
 */
using ObroMex.Core.Infra.Attributes;

namespace ObroMex.Core.Models.Events.Lactation
{
    public class DryOffEventModel : LactationEventModel
    {
        public int DestinationGroup { get; set; }
        [DispalyEvent("EventList_DaysInPregnancy", IsDefault = true)]
        public int? DaysInPregnancy { get; set; }
    }
}
