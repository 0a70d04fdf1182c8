/*
 * Pairs a KPI color code, handled in JSON by StringEnumNotExistConverter, with a numeric position.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.KPI
{
    public class ColorPointObject
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public KpiColorCode ColorCode { get; set; }
        public double Position { get; set; }


    }
}
