/*
 * Automatic breeding event adding a byte breeding number marked as the default displayed field.
 */
using ObroMex.Core.Infra.Attributes;

namespace ObroMex.Core.Models.Events.Lactation
{
    public class BreedingAutomaticEventModel : BaseBreedingEventModel
    {
        [DispalyEvent("EventList_AutomaticBreedingNumber", IsDefault = true)]
        public byte BreedingNumber { get; set; }
    }
}
