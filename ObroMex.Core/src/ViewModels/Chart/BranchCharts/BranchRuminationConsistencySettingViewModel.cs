/*
 * Supplies the branch rumination-consistency chart's series setup through the same three overrides
 * as the heat-stress setting view model, covering two series: average daily rumination and its
 * variability. The selected-series string, the legend and the setup rows all read
 * ProtectedSetupModel.Series. Each of them stops early when the model or its Series is missing.
 */
using System;
using System.Collections.Generic;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup.Branch;

namespace ObroMex.Core.ViewModels.Chart.BranchCharts
{
    public class BranchRuminationConsistencySettingViewModel : ChartSettingViewModel<BranchRuminationConsistencySetupModel>
    {
        #region Chart Graph Type

        public override GraphType ChartGraphType => GraphType.BranchConsistencyGraph;

        #endregion Chart Graph Type

        #region Methods

        public override string GetSelectedSeriesString()
        {
            // Stays null when neither series is selected. With both selected, the result is the
            // two names in this order, each followed by a comma.
            string buffer = null;

            if (ProtectedSetupModel == null || ProtectedSetupModel.Series == null)
            {
                return null;
            }

            if (ProtectedSetupModel.Series.AverageDailyRumination.IsSelected)
            {
                buffer += $"{SeriesNames.AverageDailyRumination},";
            }

            if (ProtectedSetupModel.Series.VariabilityOfDailyRumination.IsSelected)
            {
                buffer += $"{SeriesNames.VariabilityOfDailyRumination},";
            }

            return buffer;
        }

        public override void BuildLegend()
        {
            // Created before the null check but assigned only on the success path, so a missing
            // model leaves LegendItems unchanged.
            var legendsItems = new List<ChartLegendItem>();

            if (ProtectedSetupModel == null || ProtectedSetupModel.Series == null)
            {
                return;
            }

            ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.AverageDailyRumination, SeriesNames.AverageDailyRumination);
            ChartHelper.AddChartLegend(legendsItems, ProtectedSetupModel.Series.VariabilityOfDailyRumination, SeriesNames.VariabilityOfDailyRumination);

            LegendItems = legendsItems;
        }

        public override List<Models.Chart.Setup.SetupInfoWrapper> GetSeriesInfoWrapper()
        {
            // Empty, never null, when the model or its Series is missing.
            var resultList = new List<Models.Chart.Setup.SetupInfoWrapper>();

            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                // Both rows use the same icon and colour; each is named by its series' label.
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.AverageDailyRumination, GetTextSource("CowChartSetupView_SeriesAverageDailyRumination"), "graph_series_area", "#D9BDD7");
                // The variability row takes its label from a GroupChartView legend text key rather
                // than a CowChartSetupView one.
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.VariabilityOfDailyRumination, GetTextSource("GroupChartView_LegendRuminationVariability"), "graph_series_area", "#D9BDD7");
            }

            return resultList;
        }

        #endregion Methods
    }
}
