/*
 * Models error responses: a per-field error, two results that expose their first failure through
 * GetError, and a single-error result. The two results both read "succeeded" and "failures". In
 * one, each failure is an object with a Key; in the other, each failure is a plain enum string
 * converted item by item.
 */
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.Models.Errors;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Responses
{
    public class CowDetailsErrorResult
    {
        public string FieldName { get; set; }

        public string FieldValue { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ErrorTypes Description { get; set; }
    }

    public abstract class ErrorModelBase
    {
        [JsonProperty(PropertyName = "succeeded")]
        public bool Succeeded { get; set;}

        public abstract ErrorTypes? GetError();
    }

    public class ErrorModelResult : ErrorModelBase
    {
        [JsonProperty(PropertyName = "failures")]
        public List<ErrorModel> Failures { get; set; }

        public override ErrorTypes? GetError()
        {
            // Gives null when Failures is null or empty, or when its first entry is null.
            return Failures?.FirstOrDefault()?.Key;
        }
    }

    public class ErrorTypeModelResult : ErrorModelBase
    {
        [JsonProperty("failures", ItemConverterType = typeof(StringEnumNotExistConverter))]
        public List<ErrorTypes> Failures { get; set; }

        public override ErrorTypes? GetError()
        {
            // On an empty list, FirstOrDefault returns the enum's zero value, so the result is
            // that value rather than null.
            return Failures.FirstOrDefault();
        }
    }

    public class SingleErrorResultModel
    {
        [JsonProperty(PropertyName = "succeeded")]
        public bool Succeeded { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ErrorTypes? Key { get; set; }

        public string FieldName { get; set; }
    }
}
