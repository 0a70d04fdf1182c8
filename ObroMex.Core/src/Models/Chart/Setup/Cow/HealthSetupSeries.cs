/*
 * Per-series display setups for a cow health chart, covering thresholds, daily and raw rumination
 * and eating, activity trend, a young-stock index and raw suckling. Every property carries the
 * same null handling, so a null series is left out when JSON is written. When JSON is read, an
 * explicit null is skipped and the property keeps its default.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Chart.Setup.Cow
{
    public class HealthSetupSeries
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel HealthThreshold { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel DailyRumination { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel DailyEating { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel RawRumination { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel RawEating { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel ActivityTrend { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel YoungStockHealthIndex { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel RawSuckling { get; set; }
    }
}
