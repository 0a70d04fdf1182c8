/*
 * Describes the branch heat-stress chart's series setup to the rest of the chart code through
 * three overrides. All three read the same ProtectedSetupModel.Series and do nothing useful when
 * the model or its Series is missing. GetSelectedSeriesString turns the selected series into a
 * comma-joined name list. BuildLegend fills LegendItems from each series' legend flags, and
 * GetSeriesInfoWrapper produces one setup row per series with its label, icon and colour. Each
 * method lists the three series in its own order, so reordering one does not change the others.
 */
using System.Collections.Generic;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup.Branch;

namespace ObroMex.Core.ViewModels.Chart.BranchCharts
{
    public class BranchHeatStressSettingViewModel : ChartSettingViewModel<BranchHeatStressSetupModel>
    {
        #region Chart Graph Type

        public override GraphType ChartGraphType => GraphType.BranchHeatStressGraph;

        #endregion Chart Graph Type

        #region Methods

        public override string GetSelectedSeriesString()
        {
            // Starts as null so that, when no series is selected, the method returns null rather
            // than an empty string; the first += then treats the null as empty.
            string buffer = null;

            if (ProtectedSetupModel == null || ProtectedSetupModel.Series == null)
            {
                return null;
            }

            if (ProtectedSetupModel.Series.AverageDailyRumination.IsSelected)
            {
                buffer += $"{SeriesNames.AverageDailyRumination},";
            }

            if (ProtectedSetupModel.Series.AverageDailyEating.IsSelected)
            {
                buffer += $"{SeriesNames.AverageDailyEating},";
            }

            if (ProtectedSetupModel.Series.AverageDailyPanting.IsSelected)
            {
                buffer += $"{SeriesNames.AverageDailyPanting}";
            }

            return buffer;
        }

        /// <summary>
        /// Returns before assigning when the model or its Series is missing, so LegendItems then
        /// keeps whatever it held before.
        /// </summary>
        public override void BuildLegend()
        {
            var legendsItems = new List<ChartLegendItem>();

            if (ProtectedSetupModel == null || ProtectedSetupModel.Series == null)
            {
                return;
            }

            ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.AverageDailyPanting, SeriesNames.AverageDailyPanting);
            ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.AverageDailyRumination, SeriesNames.AverageDailyRumination);
            // Eating does not go through AddChartLegend. Its legend entry is built here and
            // restyled as a filled area with no outline, and it is added only when ShowInLegend is
            // set.
            if (ProtectedSetupModel.Series.AverageDailyEating.ShowInLegend)
            {
                var legendItem = ChartHelper.GetChartLegendItem(SeriesNames.AverageDailyEating);
                legendItem.IconName = "graph_series_area";
                legendItem.Setting.SeriesType = SeriesTypes.Area;
                legendItem.Setting.StrokeThickness = 0;
                legendsItems.Add(legendItem);
            }

            LegendItems = legendsItems;
        }

        public override List<Models.Chart.Setup.SetupInfoWrapper> GetSeriesInfoWrapper()
        {
            // Returned empty rather than null when there is no setup, so callers can iterate the
            // result in every case.
            var resultList = new List<Models.Chart.Setup.SetupInfoWrapper>();

            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                // Rows are added in the order panting, rumination, eating, each with its localized
                // label, icon name and colour.
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.AverageDailyPanting, GetTextSource("CowChartSetupView_SeriesAverageDailyPanting"), "graph_series_area", "#E42420");
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.AverageDailyRumination, GetTextSource("CowChartSetupView_SeriesAverageDailyRumination"), "graph_series_area", "#AA64AA");
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.AverageDailyEating, GetTextSource("CowChartSetupView_SeriesAverageDailyEating"), "graph_series_line", "#56BFB4");
            }

            return resultList;
        }

        #endregion Methods
    }
}
