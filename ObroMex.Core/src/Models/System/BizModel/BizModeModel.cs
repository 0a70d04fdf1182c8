/*
 * Carries the plan chosen for each area of the business mode together with the system state and
 * days to expiry. Every enum property is read and written through StringEnumNotExistConverter.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.System.About;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.System.BizModel
{
    public class BizModeModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ApplicationPlan ApplicationBundle { get; set; }

        /// <summary>
        /// Nullable, and bound to the JSON key "SystemState".
        /// </summary>
        [JsonProperty(PropertyName = "SystemState"), JsonConverter(typeof(StringEnumNotExistConverter))]
        public SystemState? SystemState { get; set; }
        /// <summary>
        /// Stays null when the payload omits it.
        /// </summary>
        public long?        DaysToExpire { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ApplicationPlan YoungStockApplicationBundle { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ApplicationPlan FinishingApplicationBundle { get; set; }
    }
}
