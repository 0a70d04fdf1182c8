/*
 * Holds the current plan for each of three animal categories, each enum passing through
 * StringEnumNotExistConverter; PremiumTrialInfoModel carries it as ActualPlan.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.System.BizModel;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.System.Login
{
    public  class ActualPlanModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ApplicationPlan Youngstock { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ApplicationPlan Heifers { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ApplicationPlan Cows { get; set; }
    }
}
