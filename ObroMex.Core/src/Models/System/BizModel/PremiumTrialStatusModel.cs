/*
 * Holds a premium trial's status, read through StringEnumNotExistConverter, and its remaining
 * days, which are null when absent.
 */
using ObroMex.Core.Converters;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.System.BizModel
{
    public class PremiumTrialStatusModel
    {
        #region Properties

        public int? RemainingDays { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public PremiumTrialStatus Status { get; set; }
        
        #endregion
    }
}
