/*
 * Animal detail row whose JSON "value" field deserializes into a GroupsMetaDataModel.
 */
using ObroMex.Core.Models.Events.MetaData;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details.AnimalDetailModels
{
    public class DetailGroupModel : AnimalDetailModel
    {
        [JsonProperty(PropertyName = "value")]
        public GroupsMetaDataModel Value { get; set; }
    }
}
