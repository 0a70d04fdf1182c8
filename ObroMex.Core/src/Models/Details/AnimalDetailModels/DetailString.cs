/*
 * Animal detail row holding a string under the JSON name "value".
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details.AnimalDetailModels
{
    public class DetailString : AnimalDetailModel
    {
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }
    }
}
