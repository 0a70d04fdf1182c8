/*
 * Base for the System event models; it adds nothing to BaseEventModel.
 */
namespace ObroMex.Core.Models.Events.System
{
    public class SystemEventModel : BaseEventModel
    {
    }
}
