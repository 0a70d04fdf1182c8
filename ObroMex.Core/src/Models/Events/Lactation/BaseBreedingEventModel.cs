/*
 * Shared base for breeding events: SireNumber and SireName are read through Sire and are null when
 * Sire is null, and the interval is optional.
 */
using ObroMex.Core.Infra.Attributes;
using ObroMex.Core.Models.Events.MetaData;

namespace ObroMex.Core.Models.Events.Lactation
{
    public abstract class BaseBreedingEventModel : LactationEventModel
    {
        [DispalyEvent("EventList_BullNumber")]
        public string SireNumber => Sire?.Number;
        [DispalyEvent("EventList_BullName")]
        public string SireName => Sire?.Name;
        public SireModel Sire { get; set; }
        [DispalyEvent("EventList_Interval")]
        public int? Interval { get; set; }
    }
}
