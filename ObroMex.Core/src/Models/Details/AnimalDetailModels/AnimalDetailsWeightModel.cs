/*
 * Holds an optional weight in both kilograms and pounds, each under an explicit JSON property
 * name.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details.AnimalDetailModels
{
    public class AnimalDetailsWeightModel
    {
        [JsonProperty(PropertyName = "weightValueKG")]
        public double? WeightValueKG { get; set; }

        [JsonProperty(PropertyName = "weightValueLBS")]
        public double? WeightValueLBS { get; set; }
    }
}
