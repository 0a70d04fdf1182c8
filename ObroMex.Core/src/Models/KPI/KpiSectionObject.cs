/*
 * Describes one colored band of a KPI graph between a minimum and a maximum limit, with an
 * optional size and a flag for showing the limits.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.KPI
{
    public class KpiSectionObject
    {
        
        public double? SectionSize { get; set; }
        public double MinSectionLimit { get; set; }
        public double MaxSectionLimit { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public KpiColorCode ColorCode { get; set; }
        public bool IsSectionLimitDisplayed { get; set; }

    }
}
