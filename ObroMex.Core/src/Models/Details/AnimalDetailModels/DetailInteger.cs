/*
 * Animal detail row holding a nullable integer under the JSON name "value".
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details.AnimalDetailModels
{
    public class DetailInteger : AnimalDetailModel
    {
        [JsonProperty(PropertyName = "value")]
        public int? Value { get; set; }
    }
}
