/*
 * Abortion event that reuses all CalvingEventModel fields and adds none.
 */
namespace ObroMex.Core.Models.Events.Lactation
{
    public class AbortionNewLactationEventModel : CalvingEventModel
    {
    }
}
