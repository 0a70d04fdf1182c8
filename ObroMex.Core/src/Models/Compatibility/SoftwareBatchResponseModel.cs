/*
 * Wraps a single software batch response value, read from JSON through
 * StringEnumNotExistConverter.
 */
using Newtonsoft.Json;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Models.Compatibility
{
    public class SoftwareBatchResponseModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public SoftwareBatchResponse SoftwareBatchResponse { get; set; }
    }
}
