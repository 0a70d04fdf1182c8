/*
 * Cow heat chart setup whose Series holds display setups for daily rumination, daily eating, heat
 * trend and activity trend. As in the health series, each null entry is left out when JSON is
 * written, so only configured series appear.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Chart.Setup.Cow
{
    public class HeatSetupModel : BaseSetupModel
    {
        public HeatSetupSeries Series { get; set; }
    }

    public class HeatSetupSeries
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel DailyRumination { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel DailyEating { get; set; }


        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel HeatTrend { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel ActivityTrend { get; set; }
    }
}
