/*
 * Exposes the cow finishing-health chart's setup as a selected-series string, a legend list and
 * setup rows, all read from ProtectedSetupModel. The model's Series holds eight series, and its
 * Events flag sits beside them. Each method guards the model and its Series once, then handles
 * every series in a fixed order; the legend and the setup rows share one order, and the string
 * uses another. The per-series selection test is delegated to GetStringBySetup. Each health index
 * pulls in the HealthThreshold series as well.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup.Cow;
using System;
using System.Collections.Generic;

namespace ObroMex.Core.ViewModels.Chart.CowCharts
{
    public class HealthFinishingChartSettingViewModel : ChartSettingViewModel<HealthFinishingSetupModel>
    {
        #region Chart Graph Type

        public override GraphType ChartGraphType => GraphType.FinishingHealthGraph;

        #endregion Chart Graph Type

        #region Methods

        public override void BuildLegend()
        {
            // LegendItems is assigned even when the model is missing, so it then becomes an empty
            // list instead of keeping its old contents.
            var legendsItems = new List<ChartLegendItem>();

            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                // Legend order: the two health indexes first, then rumination, activity and
                // eating, then the three raw series.
                ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.FinishingHealthIndex, SeriesNames.FinishingHealthIndex);
                ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.YoungStockHealthIndex, SeriesNames.YoungStockHealthIndex);
                ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.DailyRumination, SeriesNames.DailyRumination);
                ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.ActivityTrend, SeriesNames.ActivityTrend);
                ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.DailyEating, SeriesNames.DailyEating);
                ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.RawSuckling, SeriesNames.RawSuckling);
                ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.RawRumination, SeriesNames.RawRumination);
                ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.RawEating, SeriesNames.RawEating);
            }

            LegendItems = legendsItems;
        }

        public override string GetSelectedSeriesString()
        {
            // Starts null, so a missing model returns null. Once the block below runs, the +=
            // concatenations yield a non-null string, at least empty, even if no series
            // contributes.
            string buffer = null;

            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                // Each call passes the setup entry and the text to contribute for it, name plus
                // trailing comma; the pieces are joined in this order.
                buffer += GetStringBySetup(ProtectedSetupModel.Series.ActivityTrend, $"{SeriesNames.ActivityTrend},");
                buffer += GetStringBySetup(ProtectedSetupModel.Series.DailyEating, $"{SeriesNames.DailyEating},");
                buffer += GetStringBySetup(ProtectedSetupModel.Series.DailyRumination, $"{SeriesNames.DailyRumination},");
                buffer += GetStringBySetup(ProtectedSetupModel.Series.RawEating, $"{SeriesNames.RawEating},");
                buffer += GetStringBySetup(ProtectedSetupModel.Series.RawRumination, $"{SeriesNames.RawRumination},");
                // Selecting a health index also requests the HealthThreshold series. It is
                // appended after a comma, so the entry reads "YoungStockHealthIndex,
                // HealthThreshold,".
                buffer += GetStringBySetup(ProtectedSetupModel.Series.YoungStockHealthIndex, $"{SeriesNames.YoungStockHealthIndex},{SeriesNames.HealthThreshold},");
                // With both health indexes selected, HealthThreshold is listed once for each, so
                // it appears twice in the result.
                buffer += GetStringBySetup(ProtectedSetupModel.Series.FinishingHealthIndex, $"{SeriesNames.FinishingHealthIndex},{SeriesNames.HealthThreshold},");
                buffer += GetStringBySetup(ProtectedSetupModel.Series.RawSuckling, $"{SeriesNames.RawSuckling},");
                // Events is read from the setup model itself, not from Series, yet it is reached
                // only when Series exists.
                buffer += GetStringBySetup(ProtectedSetupModel.Events, $"{SeriesNames.Events},");
            }

            return buffer;
        }

        public override List<Models.Chart.Setup.SetupInfoWrapper> GetSeriesInfoWrapper()
        {
            // Rows follow the same order as the legend, with Events added last. Daily eating uses
            // the line icon, the three raw series use the bars icon, and the rest use the area
            // icon.
            var resultList = new List<Models.Chart.Setup.SetupInfoWrapper>();

            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.FinishingHealthIndex, GetTextSource("CowChartSetupView_FinishingHealthIndex"), "graph_series_area", "#9FA1A1");
                // Both health indexes share one colour.
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.YoungStockHealthIndex, GetTextSource("CowChartSetupView_YoungStockHealthIndex"), "graph_series_area", "#9FA1A1");
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.DailyRumination, GetTextSource("CowChartSetupView_SeriesDailyRum"), "graph_series_area", "#B14C9B");
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.ActivityTrend, GetTextSource("CowChartSetupView_SeriesActivityTrend"), "graph_series_area", "#E2AA50");
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.DailyEating, GetTextSource("CowChartSetupView_SeriesDailyEating"), "graph_series_line", "#56BFB4");
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.RawSuckling, GetTextSource("CowChartView_LegendRawSuckling"), "graph_series_bars", "#6e6e9f");
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.RawRumination, GetTextSource("CowChartSetupView_SeriesRawRum"), "graph_series_bars", "#AA64AA");
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.RawEating, GetTextSource("CowChartSetupView_SeriesRawEating"), "graph_series_bars", "#56BFB4");
                // Events gets its own icon name, events, rather than one of the graph_series
                // icons.
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Events, GetTextSource("CowChartView_LegendEvents"), "events", "#FF000000");
            }

            return resultList;
        }

        #endregion Methods
    }
}
