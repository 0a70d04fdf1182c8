/*
 * Weaning event that adds the destination group as an int.
 */
namespace ObroMex.Core.Models.Events.NonLactation
{
    public class WeaningEventModel : BaseEventModel
    {
        public int DestinationGroup { get; set; }
    }
}
