/*
 * Chart response shared by cow and group charts: the data series, an optional threshold line, the
 * last-days figures and a consistency severity. The optional values are nullable, so absent JSON
 * fields stay null.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Chart.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Chart
{
    public class GraphResultModel
    {
        public List<StandardGraphModel> Series { get; set; }
        public int? ThresholdLine { get; set; }
        public int? LastDaysAverage { get; set; }
        public int? LastDaysConsistency { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ConsistencySeverity? ConsistencySeverity { get; set; }
    }
}
