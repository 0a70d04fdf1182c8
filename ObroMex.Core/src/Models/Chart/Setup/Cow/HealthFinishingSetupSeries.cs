/*
 * Extends the health series setup with a finishing health index entry, which is left out of
 * serialized JSON when null.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Chart.Setup.Cow
{
    public class HealthFinishingSetupSeries : HealthSetupSeries
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SetupInfoModel FinishingHealthIndex { get; set; }
    }
}
