/*
 * Carries only a task name, which LedNonReportReason copies into ReasonName.
 */
using ObroMex.Core.Converters;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.LedLightning.API
{
    public class LedNonReportReasonApiModel
    {
        public string TaskName { get; set; }
    }
}
