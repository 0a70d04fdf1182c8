/*
 * Describes the group daily heat stress chart (GraphType.GroupDailyHeatStressGraph) through three
 * series: panting, rumination and eating averages. It produces the legend, the setup-screen rows
 * and a comma-separated string of the selected series. The legend and rows use the order panting,
 * rumination, eating, while the string uses rumination, eating, panting.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Chart.Setup.Group;
using System.Collections.Generic;
namespace ObroMex.Core.ViewModels.Chart.GroupChars
{
    public class DailyHeatStressSettingViewModel : ChartSettingViewModel<GroupDailyHeatStressSetupModel>
    {
        public override GraphType ChartGraphType => GraphType.GroupDailyHeatStressGraph;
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
        /// Panting is written last and without a trailing comma. Example: rumination and panting
        /// selected gives "R,P"; rumination alone gives "R," with a trailing comma. Nothing
        /// selected leaves the result null.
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
        /// Panting and rumination are drawn as areas and eating as a line; the call order is the
        /// display order.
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
