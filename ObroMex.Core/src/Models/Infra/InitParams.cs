/*
 * Bag of navigation parameters: a JSON string, a string, a flag, an entity id, and a Navigation
 * value read through StringEnumNotExistConverter.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Infra
{
    public class InitParams
    {
        public string JsonParams { get; set; }

        public string StringValue { get; set; }

        public bool BooleanValue { get; set;}

        public int EntityId { get; set; }

        [JsonConverter(typeof(Converters.StringEnumNotExistConverter))]
        public ObroMex.Core.Enums.Navigation NavigationParams { get; set; }
    }
}
