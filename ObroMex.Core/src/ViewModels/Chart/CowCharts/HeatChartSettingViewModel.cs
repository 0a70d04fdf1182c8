/*
 * Supplies the cow heat chart's setup as a legend list, a comma-joined selected-series string and
 * setup rows, all read from ProtectedSetupModel. Heat trend, daily rumination and daily eating are
 * used without a null check. ActivityTrend is checked for null in every method, so the code treats
 * it as an optional series. Events lives on the setup model beside Series and is handled only in
 * the string and the setup rows, not in the legend.
 */
using System.Collections.Generic;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup.Cow;

namespace ObroMex.Core.ViewModels.Chart.CowCharts
{
    public class HeatChartSettingViewModel : ChartSettingViewModel<HeatSetupModel>
    {
        #region Chart Graph Type

        public override GraphType ChartGraphType => GraphType.RepoductionGraph;

        #endregion Chart Graph Type

        #region Methods

        public override void BuildLegend()
        {
            var legendsItems = new List<ChartLegendItem>();

            // A missing model returns before assigning, leaving LegendItems as it was.
            if (ProtectedSetupModel == null || ProtectedSetupModel.Series == null)
            {
                return;
            }

            // Each legend item comes straight from GetChartLegendItem when its series'
            // ShowInLegend is set, rather than through AddChartLegend.
            if (ProtectedSetupModel.Series.HeatTrend.ShowInLegend)
            {
                legendsItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.HeatTrend));
            }

            if (ProtectedSetupModel.Series.DailyRumination.ShowInLegend)
            {
                legendsItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.DailyRumination));
            }

            if (ProtectedSetupModel.Series.DailyEating.ShowInLegend)
            {
                legendsItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.DailyEating));
            }

            // ActivityTrend may be null here and is then left out of the legend.
            if (ProtectedSetupModel.Series.ActivityTrend != null && ProtectedSetupModel.Series.ActivityTrend.ShowInLegend)
            {
                legendsItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.ActivityTrend));
            }

            LegendItems = legendsItems;
        }

        public override string GetSelectedSeriesString()
        {
            if (ProtectedSetupModel == null || ProtectedSetupModel.Series == null)
            {
                return null;
            }

            // Declared after the guard, it stays null when nothing is selected. Example: with
            // DailyEating and HeatTrend selected, the result is those two names in that order,
            // each followed by a comma.
            string buffer = null;

            if (ProtectedSetupModel.Series.DailyEating.IsSelected)
            {
                buffer += $"{SeriesNames.DailyEating},";
            }

            if (ProtectedSetupModel.Series.DailyRumination.IsSelected)
            {
                buffer += $"{SeriesNames.DailyRumination},";
            }

            if (ProtectedSetupModel.Series.HeatTrend.IsSelected)
            {
                buffer += $"{SeriesNames.HeatTrend},";
            }

            if (ProtectedSetupModel.Series.ActivityTrend != null && ProtectedSetupModel.Series.ActivityTrend.IsSelected)
            {
                buffer += $"{SeriesNames.ActivityTrend},";
            }

            // Events may be null here and is then skipped.
            if (ProtectedSetupModel.Events != null && ProtectedSetupModel.Events.IsSelected)
            {
                buffer += $"{SeriesNames.Events},";
            }

            return buffer;
        }

        public override List<Models.Chart.Setup.SetupInfoWrapper> GetSeriesInfoWrapper()
        {
            var resultList = new List<Models.Chart.Setup.SetupInfoWrapper>();

            if (ProtectedSetupModel != null && ProtectedSetupModel.Series != null)
            {
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.HeatTrend, GetTextSource("CowChartSetupView_SeriesHeatTrend"), "graph_series_area", "#2978A0");
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.DailyRumination, GetTextSource("CowChartSetupView_SeriesDailyRum"), "graph_series_area", "#B14C9B");
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.DailyEating, GetTextSource("CowChartSetupView_SeriesDailyEating"), "graph_series_area", "#56BFB4");
            }
            else
            {
                // This early return is what lets the code below dereference
                // ProtectedSetupModel.Series without checking it again.
                return resultList;
            }

            // The activity row is added only when that series exists, so the list holds three core
            // rows plus zero or one activity row before the events row.
            if (ProtectedSetupModel.Series.ActivityTrend != null)
            {
                GetSetupInfoWrapper(resultList, ProtectedSetupModel.Series.ActivityTrend, GetTextSource("CowChartSetupView_SeriesActivityTrend"), "graph_series_area", "#E2AA50");
            }

            // The events row is appended last, after the optional activity row.
            GetSetupInfoWrapper(resultList, ProtectedSetupModel.Events, GetTextSource("CowChartView_LegendEvents"), "events", "#FF000000");

            return resultList;
        }

        #endregion Methods
    }
}
