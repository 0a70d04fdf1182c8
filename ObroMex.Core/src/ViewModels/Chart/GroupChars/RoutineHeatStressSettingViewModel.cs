/*
 * Describes the group heat stress chart (GraphType.GroupHeatStressGraph) for the current panting,
 * rumination and eating series. The legend follows each series' ShowInLegend flag, while the
 * string and the setup rows follow IsSelected and the model. Rumination's legend entry is restyled
 * as a filled area. Setup labels carry a leading percent sign.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Chart.Setup.Group;
using System.Collections.Generic;

namespace ObroMex.Core.ViewModels.Chart.GroupChars
{
    public class RoutineHeatStressSettingViewModel : ChartSettingViewModel<GroupHeatStressSetupModel>
    {
        public override GraphType ChartGraphType => GraphType.GroupHeatStressGraph;
        public override void BuildLegend()
        {
            List<ChartLegendItem> legendItems = new List<ChartLegendItem>();

            // Returning here skips the assignment below, so a missing model or Series leaves the
            // previous LegendItems unchanged rather than cleared.
            if (ProtectedSetupModel == null || ProtectedSetupModel.Series == null) { return; }

            if (ProtectedSetupModel.Series.CurrentPanting.ShowInLegend)
            {
                legendItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.CurrentPanting));
            }
            if (ProtectedSetupModel.Series.CurrentRumination.ShowInLegend)
            {
                // The default legend item is overridden to a filled area with no outline
                // (StrokeThickness 0).
                var item = ChartHelper.GetChartLegendItem(SeriesNames.CurrentRumination);
                item.IconName = "graph_series_area";
                item.Setting.SeriesType = SeriesTypes.Area;
                item.Setting.StrokeThickness = 0;
                legendItems.Add(item);
            }
            if (ProtectedSetupModel.Series.CurrentEating.ShowInLegend)
            {
                legendItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.CurrentEating));
            }

            LegendItems = legendItems;
        }

        /// <summary>
        /// The order is rumination, eating, panting; only panting has no trailing comma. Example:
        /// rumination and eating selected give "R,E,". With none selected the result is null.
        /// </summary>
        public override string GetSelectedSeriesString()
        {
            string result = null;

            if (ProtectedSetupModel == null || ProtectedSetupModel.Series == null) { return null; }

            if (ProtectedSetupModel.Series.CurrentRumination.IsSelected)
            {
                result += $"{SeriesNames.CurrentRumination},";
            }

            if (ProtectedSetupModel.Series.CurrentEating.IsSelected)
            {
                result += $"{SeriesNames.CurrentEating},";
            }
            if (ProtectedSetupModel.Series.CurrentPanting.IsSelected)
            {
                result += $"{SeriesNames.CurrentPanting}";
            }
            return result;
        }

        public override List<SetupInfoWrapper> GetSeriesInfoWrapper()
        {
            var setupInfos = new List<SetupInfoWrapper>();

            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                // Each label is the localized text prefixed with "%", and all three rows use the
                // area icon.
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.CurrentPanting, $"%{GetTextSource("CowChartSetupView_SeriesCurrentPanting")}", "graph_series_area", "#E42420");
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.CurrentRumination, $"%{GetTextSource("CowChartSetupView_SeriesCurrentRumination")}", "graph_series_area", "#AA64AA");
                GetSetupInfoWrapper(setupInfos, ProtectedSetupModel.Series.CurrentEating, $"%{GetTextSource("CowChartSetupView_SeriesCurrentEating")}", "graph_series_area", "#56BFB4");
            }

            return setupInfos;
        }
    }
}
