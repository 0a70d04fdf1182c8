/*
 * Copies the API model's task name into ReasonName. A null apiModel throws a
 * NullReferenceException.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.LedLightning.API;

namespace ObroMex.Core.Models.LedLightning
{
    public class LedNonReportReason
    {
        public string ReasonName { get; set; }

        public LedNonReportReason(LedNonReportReasonApiModel apiModel)
        {
            ReasonName = apiModel.TaskName;
        }
    }
}
