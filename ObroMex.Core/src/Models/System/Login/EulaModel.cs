/*
 * Describes a license agreement: version, type, business mode, farm mode, approval and name, with
 * both enums passing through StringEnumNotExistConverter.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.System.BizModel;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.System.Login
{
    public class EulaModel
    {
        public string Version { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Bound to the JSON key "bizModel", not the property name.
        /// </summary>
        [JsonProperty(PropertyName = "bizModel"), JsonConverter(typeof(StringEnumNotExistConverter))]
        public BizModelState? BizModelMode { get; set; }
        
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public FarmMode FarmMode { get; set; }
        public bool? Approved { get; set; }
        public string Name { get; set; }
    }
}
