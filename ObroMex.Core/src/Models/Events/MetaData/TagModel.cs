/*
 * A tag with a numeric id under the JSON name "id", a TagType enum read through
 * StringEnumNotExistConverter, and the tag number text.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class TagModel
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public TagType TagType { get; set; }

        public string TagNumber { get; set; }
    }
}
