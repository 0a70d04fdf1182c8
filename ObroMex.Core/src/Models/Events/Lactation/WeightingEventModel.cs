/*
 * Weighing event with optional kilogram and pound values.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.Attributes;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Events.Lactation
{
    public class WeightingEventModel : LactationEventModel
    {
        public double? WeightValueKG { get; set; }

        public double? WeightValueLBS { get; set; }

        /// <summary>
        /// Computed on each read from both weights by EventsHelper.GetWeightEventSetting and never
        /// written to JSON.
        /// </summary>
        [JsonIgnore]
        [DispalyEvent("EventActionView_Weight", IsDefault = true)]
        public string Weight => EventsHelper.GetWeightEventSetting(WeightValueKG, WeightValueLBS);
    }
}
