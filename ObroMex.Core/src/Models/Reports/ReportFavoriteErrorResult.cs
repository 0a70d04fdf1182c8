/*
 * Carries a success flag and an ErrorTypes value read from a JSON string by
 * StringEnumNotExistConverter.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums.Error;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Reports
{
    public class ReportFavoriteErrorResult
    {
        public bool Succeeded { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ErrorTypes Error { get; set; }
    }
}
