/*
 * Setup of the three daily average series. Each entry is omitted from serialized JSON when null,
 * so only the series that are set appear in the output.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Chart.Setup.Group
{
    public class GroupDailyHeatStressSetupSeries
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel AverageDailyRumination { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel AverageDailyEating { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel AverageDailyPanting { get; set; }
    }
}
