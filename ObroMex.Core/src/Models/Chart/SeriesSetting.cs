/*
 * Plain description of how one chart series is drawn: its type, name, line and area colours, and
 * stroke thickness.
 */
using ObroMex.Core.Models.Chart.Enums;

namespace ObroMex.Core.Models.Chart
{
    public class SeriesSetting
    {
        public SeriesTypes SeriesType { get; set; }

        public SeriesNames SeriesName { get; set; }

        public string SeriesLineColor { get; set; }

        public string SeriesAreaColor { get; set; }

        public int StrokeThickness { get; set; }
    }
}
