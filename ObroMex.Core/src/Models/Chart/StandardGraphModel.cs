/*
 * One named data series of a chart response: its points, with the series name parsed by
 * StringEnumNotExistConverter.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Chart.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Chart
{
    public class StandardGraphModel
    {
        public List<PointModel> Values { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public SeriesNames SeriesName { get; set; }
    }
}
