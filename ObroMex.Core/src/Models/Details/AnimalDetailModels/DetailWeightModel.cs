/*
 * Animal detail row whose "value" holds kilogram and pound weights together.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details.AnimalDetailModels
{
    public class DetailWeightModel : AnimalDetailModel
    {
        [JsonProperty(PropertyName = "value")]
        public AnimalDetailsWeightModel Value { get; set; }
    }
}
