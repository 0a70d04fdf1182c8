/*
 * Shared base for non-lactation events; it adds nothing to BaseEventModel.
 */
namespace ObroMex.Core.Models.Events.NonLactation
{
    public class NonLactationEventModel : BaseEventModel
    {
    }
}
