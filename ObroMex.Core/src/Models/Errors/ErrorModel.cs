/*
 * One error entry: an ErrorTypes key read through StringEnumNotExistConverter and the name of the
 * field it refers to.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums.Error;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Errors
{
    public class ErrorModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ErrorTypes Key { get; set; }

        public string FieldName { get; set; }
    }
}
