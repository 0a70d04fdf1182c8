/*
 * Animal detail row whose JSON "value" field deserializes into a SireModel.
 */
using ObroMex.Core.Models.Events.MetaData;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details.AnimalDetailModels
{
    public class DetailSireModel : AnimalDetailModel
    {
        [JsonProperty(PropertyName = "value")]
        public SireModel Value { get; set; }
    }
}
