/*
 * Weaned-calf event adding nothing to BaseEventModel, which it extends directly.
 */
namespace ObroMex.Core.Models.Events.NonLactation
{
    public class WeanedCalfEventModel : BaseEventModel
    {
    }
}
