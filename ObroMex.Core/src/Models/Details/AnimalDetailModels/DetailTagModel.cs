/*
 * Animal detail row whose JSON "value" field deserializes into a TagModel.
 */
using ObroMex.Core.Models.Events.MetaData;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details.AnimalDetailModels
{
    public class DetailTagModel : AnimalDetailModel
    {
        [JsonProperty(PropertyName = "value")]
        public TagModel Value { get; set; }
    }
}
