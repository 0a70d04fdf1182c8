/*
 * Abortion event that adds nothing to LactationEventModel.
 */
namespace ObroMex.Core.Models.Events.Lactation
{
    public class AbortionSameLactationEventModel : LactationEventModel
    {
    }
}
