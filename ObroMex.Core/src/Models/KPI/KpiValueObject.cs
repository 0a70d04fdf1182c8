/*
 * Holds a KPI value type and a nullable numeric value.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.KPI
{
    public class KpiValueObject
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public KpiValueType Type { get; set; }
        public double? Value { get; set; }
    }
}
