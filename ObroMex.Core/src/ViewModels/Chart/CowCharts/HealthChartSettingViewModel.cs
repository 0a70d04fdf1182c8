/*
 * Describes the health chart's series setup for GraphType.HealthGraph. It builds three views of
 * the same model: a comma-terminated string of the selected series names, the rows shown on the
 * setup screen, and the chart legend. All three return an empty or null result when the model or
 * its Series is missing. The rows and legend list the series in the same order, while the string
 * uses its own order. Events appear in the string and the rows but not in the legend.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Chart.Setup.Cow;
using System.Collections.Generic;

namespace ObroMex.Core.ViewModels.Chart.CowCharts
{
    public class HealthChartSettingViewModel : ChartSettingViewModel<HealthSetupModel>
    {
        public override GraphType ChartGraphType => GraphType.HealthGraph;
        /// <summary>
        /// Appends whatever GetStringBySetup returns for each series. Because C# concatenation
        /// treats null as empty, the result is null only when the model or Series is missing;
        /// otherwise it is at least an empty string.
        /// </summary>
        public override string GetSelectedSeriesString()
        {
            string result = null;
            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                result += GetStringBySetup(ProtectedSetupModel.Series.ActivityTrend, $"{SeriesNames.ActivityTrend},");
                result += GetStringBySetup(ProtectedSetupModel.Series.DailyEating, $"{SeriesNames.DailyEating},");
                result += GetStringBySetup(ProtectedSetupModel.Series.DailyRumination, $"{SeriesNames.DailyRumination},");
                result += GetStringBySetup(ProtectedSetupModel.Series.RawEating, $"{SeriesNames.RawEating},");
                result += GetStringBySetup(ProtectedSetupModel.Series.RawRumination, $"{SeriesNames.RawRumination},");
                // The young-stock index contributes two names at once, the index and
                // HealthThreshold, so the threshold series follows that one choice.
                result += GetStringBySetup(ProtectedSetupModel.Series.YoungStockHealthIndex, $"{SeriesNames.YoungStockHealthIndex},{SeriesNames.HealthThreshold},");
                result += GetStringBySetup(ProtectedSetupModel.Series.RawSuckling, $"{SeriesNames.RawSuckling},");
                result += GetStringBySetup(ProtectedSetupModel.Events, $"{SeriesNames.Events},");
            }

            return result;
        }
        /// <summary>
        /// The call order sets the row order on the setup screen; each row gets a localized label,
        /// an icon key and a colour.
        /// </summary>
        public override List<SetupInfoWrapper> GetSeriesInfoWrapper()
        {
            var setupInfos = new List<SetupInfoWrapper>();
            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.YoungStockHealthIndex, GetTextSource("CowChartSetupView_YoungStockHealthIndex"), "graph_series_area", "#9FA1A1");
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.DailyRumination, GetTextSource("CowChartSetupView_SeriesDailyRum"), "graph_series_area", "#B14C9B");
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.ActivityTrend, GetTextSource("CowChartSetupView_SeriesActivityTrend"), "graph_series_area", "#E2AA50");
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.DailyEating, GetTextSource("CowChartSetupView_SeriesDailyEating"), "graph_series_line", "#56BFB4");
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.RawSuckling, GetTextSource("CowChartView_LegendRawSuckling"), "graph_series_bars", "#6e6e9f");
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.RawRumination, GetTextSource("CowChartSetupView_SeriesRawRum"), "graph_series_bars", "#AA64AA");
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.RawEating, GetTextSource("CowChartSetupView_SeriesRawEating"), "graph_series_bars", "#56BFB4");
                // Events are a top-level setting of the model, not a member of Series.
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Events, GetTextSource("CowChartView_LegendEvents"), "events", "#FF000000");
            }
            return setupInfos;
        }
        /// <summary>
        /// Uses the same order as the setup rows but leaves out Events; when the model or Series is
        /// missing, the legend becomes an empty list.
        /// </summary>
        public override void BuildLegend()
        {
            List<ChartLegendItem> legendItems = new List<ChartLegendItem>();
            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                ChartHelper.AddChartLegend(legendItems, ProtectedSetupModel.Series.YoungStockHealthIndex, SeriesNames.YoungStockHealthIndex);
                ChartHelper.AddChartLegend(legendItems, ProtectedSetupModel.Series.DailyRumination, SeriesNames.DailyRumination);
                ChartHelper.AddChartLegend(legendItems, ProtectedSetupModel.Series.ActivityTrend, SeriesNames.ActivityTrend);
                ChartHelper.AddChartLegend(legendItems, ProtectedSetupModel.Series.DailyEating, SeriesNames.DailyEating);
                ChartHelper.AddChartLegend(legendItems, ProtectedSetupModel.Series.RawSuckling, SeriesNames.RawSuckling);
                ChartHelper.AddChartLegend(legendItems, ProtectedSetupModel.Series.RawRumination, SeriesNames.RawRumination);
                ChartHelper.AddChartLegend(legendItems, ProtectedSetupModel.Series.RawEating, SeriesNames.RawEating);
            }
            LegendItems = legendItems;
        }
    }
}
