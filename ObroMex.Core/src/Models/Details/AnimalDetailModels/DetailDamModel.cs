/*
 * Animal detail row whose JSON "value" field deserializes into a DamModel.
 */
using ObroMex.Core.Models.Events.MetaData;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details.AnimalDetailModels
{
    public class DetailDamModel : AnimalDetailModel
    {
        [JsonProperty(PropertyName = "value")]
        public DamModel Value { get; set; }
    }
}
