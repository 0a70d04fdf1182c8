/*
 * Describes the finishing group daily heat stress chart
 * (GraphType.FinishingGroupDailyHeatStressGraph) with the same three average series as the
 * non-finishing group chart: panting, rumination and eating. It turns its setup model into the
 * chart legend, the setup-screen rows and a comma-separated string of the chosen series. The
 * legend and rows use the order panting, rumination, eating, while the string lists rumination,
 * eating, panting.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Chart.Setup.Group;
using System.Collections.Generic;

namespace ObroMex.Core.ViewModels.Chart.GroupChars
{
    public class FinishingDailyHeatStressSettingViewModel : ChartSettingViewModel<FinishingGroupDailyHeatStressSetupModel>
    {
        public override GraphType ChartGraphType => GraphType.FinishingGroupDailyHeatStressGraph;
        /// <summary>
        /// A missing model or Series still replaces LegendItems, with an empty list.
        /// </summary>
        public override void BuildLegend()
        {
            List<ChartLegendItem> legendItems = new List<ChartLegendItem>();
            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                ChartHelper.AddChartLegend(legendItems, ProtectedSetupModel.Series.AverageDailyPanting, SeriesNames.AverageDailyPanting);
                ChartHelper.AddChartLegend(legendItems, ProtectedSetupModel.Series.AverageDailyRumination, SeriesNames.AverageDailyRumination);
                ChartHelper.AddChartLegend(legendItems, ProtectedSetupModel.Series.AverageDailyEating, SeriesNames.AverageDailyEating);
            }
            LegendItems = legendItems;
        }

        /// <summary>
        /// Only the panting name has no trailing comma. Example: eating alone gives "E,"; eating
        /// and panting give "E,P". With none selected the method returns null, the same as when the
        /// model is missing.
        /// </summary>
        public override string GetSelectedSeriesString()
        {
            string result = null;

            if (ProtectedSetupModel == null || ProtectedSetupModel.Series == null) { return null; }

            if (ProtectedSetupModel.Series.AverageDailyRumination.IsSelected)
            {
                result += $"{SeriesNames.AverageDailyRumination},";
            }

            if (ProtectedSetupModel.Series.AverageDailyEating.IsSelected)
            {
                result += $"{SeriesNames.AverageDailyEating},";
            }
            if (ProtectedSetupModel.Series.AverageDailyPanting.IsSelected)
            {
                result += $"{SeriesNames.AverageDailyPanting}";
            }
            return result;
        }

        /// <summary>
        /// Rows appear in call order; panting and rumination use the area icon and eating the line
        /// icon.
        /// </summary>
        public override List<SetupInfoWrapper> GetSeriesInfoWrapper()
        {
            var setupInfos = new List<SetupInfoWrapper>();

            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.AverageDailyPanting, GetTextSource("CowChartSetupView_SeriesAverageDailyPanting"), "graph_series_area", "#E42420");
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.AverageDailyRumination, GetTextSource("CowChartSetupView_SeriesAverageDailyRumination"), "graph_series_area", "#AA64AA");
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.AverageDailyEating, GetTextSource("CowChartSetupView_SeriesAverageDailyEating"), "graph_series_line", "#56BFB4");
            }

            return setupInfos;
        }
    }
}
