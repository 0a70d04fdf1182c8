/*
 * Common base for lactation events; adds nothing to BaseEventModel.
 */
namespace ObroMex.Core.Models.Events.Lactation
{
    public class LactationEventModel : BaseEventModel
    {
    }
}
