/*
 * Builds the group heat stress chart from a GroupHeatStressSetupModel, plotting current
 * rumination, eating and panting on a fixed 0–100 scale. Series are queued through SetChartSeries
 * with a shared task list, the primary axis opens on its later half, and annotations load through
 * InitAnnotations. BranchRoutineHeatStressView derives from this class and replaces the scale,
 * series and annotations.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup.Group;
using ObroMex.Droid.Views.Frags.Charts.Controls;
using Com.Syncfusion.Charts;
using SkiaSharp;
using SkiaSharp.Views.Android;

namespace ObroMex.Droid.Views.Frags.Charts.GroupCharts
{
    public class RoutineHeatStressView : BaseGroupChartView
    {
        public override GraphType GraphType => GraphType.GroupHeatStressGraph;

        protected override int MaxDays => 48;
        protected override int MinDays => 8;


        public override NumericalAxis GetVerticalAxis()
        {
            var verticalAxis = base.GetVerticalAxis();
            // A 0–100 scale with a step of 10 gives 11 labels.
            verticalAxis.Maximum = 100;
            verticalAxis.Minimum = 0;
            verticalAxis.Interval = 10;
            return verticalAxis;
        }


        protected override async Task AddGraphData()
        {
            // Any other setup model type leaves the chart without series.
            if (!(BaseChartVm.CurrentChartSetting.ProtectedSetupModel is GroupHeatStressSetupModel setupModel))
                return;

            var taskList = new List<Task>();

            SetChartSeries(setupModel.Series.CurrentRumination, SeriesNames.CurrentRumination, taskList);
            SetChartSeries(setupModel.Series.CurrentEating, SeriesNames.CurrentEating, taskList);

            SetChartSeries(setupModel.Series.CurrentPanting, SeriesNames.CurrentPanting, taskList);

            // Runs only if SetChartSeries added tasks, and resumes once any one of them finishes.
            if (taskList.Count > 0)
                await Task.WhenAny(taskList);


        }


        public override SFZoomBehavior AddPanAndZoomBehavior()
        {
            var zoomPan = base.AddPanAndZoomBehavior();
            // Half the axis is visible, starting at its midpoint, and BranchRoutineHeatStressView
            // inherits this setting.
            Chart.PrimaryAxis.ZoomFactor = .5;
            Chart.PrimaryAxis.ZoomPosition = .5;
            return zoomPan;
        }

        protected override async Task AddAnnotations()
        {
            await InitAnnotations(ChartVm.AnnotationWrappers.Value, true).ConfigureAwait(false);
        }

    }
}
