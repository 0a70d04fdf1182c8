/*
 * Abstract base for one animal detail row; each subclass adds a "value" property of its own type.
 * Type uses the JSON name "type", every enum passes through StringEnumNotExistConverter, and
 * IsLocalization starts false.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Details
{
    public abstract class AnimalDetailModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public DetailName Name { get; set; }

        public bool IsEditable { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public Category Category { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        [JsonProperty(PropertyName = "type")]
        public DetailValueType Type { get; set; }
        
        public string Metadata { get; set; }
        
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public EditType? EditType { get; set; }
        
        public bool IsLocalization { get; set; } = false;
    }
}
