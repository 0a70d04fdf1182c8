/*
 * Setup of the three current-value series. With NullValueHandling.Ignore, a null entry is skipped
 * when serializing, and a JSON null leaves the property untouched when reading.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Chart.Setup.Group
{
    public class GroupHeatStressSetupSeries
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel CurrentRumination { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel CurrentEating { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel CurrentPanting { get; set; }
    }
}
