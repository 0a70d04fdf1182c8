/*
 * Carries one KPI for display: its order, category, color and name, the main and secondary values,
 * a favorite flag, an optional graph value and a graph. The three enum properties are read and
 * written through StringEnumNotExistConverter.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Reports.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.KPI
{
    public class KpiModel
    {
        public int Order { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ReportCategory Category { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public KpiColorCode ColorCode { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public KpiName Name { get; set; }
        public KpiValueObject MainValue { get; set; }
        public KpiValueObject SecondaryValue { get; set; }     
        public bool IsFavorite { get; set; }
        public double? GraphValue { get; set; }
        public KpiGraphObject Graph { get; set; }


    }
}
