/*
 * Configures the branch-level heat stress chart by reusing RoutineHeatStressView and changing only
 * the graph type, vertical scale, series source and annotations. It plots three daily averages
 * from a BranchHeatStressSetupModel and draws no annotations, while day limits and pan/zoom come
 * unchanged from the parent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup.Branch;
using ObroMex.Droid.Views.Frags.Charts.GroupCharts;
using Com.Syncfusion.Charts;
using SkiaSharp;
using SkiaSharp.Views.Android;

namespace ObroMex.Droid.Views.Frags.Charts.BranchCharts
{
    public class BranchRoutineHeatStressView : RoutineHeatStressView
    {
        public override GraphType GraphType => GraphType.BranchHeatStressGraph;


        public override NumericalAxis GetVerticalAxis()
        {
            var verticalAxis = base.GetVerticalAxis();
            // A fixed 0–600 scale with a step of 50 gives 13 labels (0, 50, … 600), replacing the
            // parent's 0–100 scale set in base.GetVerticalAxis.
            verticalAxis.Maximum = 600;
            verticalAxis.Minimum = 0;
            verticalAxis.Interval = 50;
            return verticalAxis;
        }

        protected override async Task AddGraphData()
        {
            // Any other setup model type leaves the chart without series.
            if (!(BaseChartVm.CurrentChartSetting.ProtectedSetupModel is BranchHeatStressSetupModel setupModel))
                return;

            var taskList = new List<Task>();

            SetChartSeries(setupModel.Series.AverageDailyRumination, SeriesNames.AverageDailyRumination, taskList);

            SetChartSeries(setupModel.Series.AverageDailyEating, SeriesNames.AverageDailyEating, taskList);

            SetChartSeries(setupModel.Series.AverageDailyPanting, SeriesNames.AverageDailyPanting, taskList);

            if (taskList.Count > 0)
                await Task.WhenAny(taskList);

        }


        /// <summary>
        /// Replaces the parent's InitAnnotations call, so this chart shows no annotations.
        /// </summary>
        protected override Task AddAnnotations()
        {
            return Task.CompletedTask;
        }
    }
}
