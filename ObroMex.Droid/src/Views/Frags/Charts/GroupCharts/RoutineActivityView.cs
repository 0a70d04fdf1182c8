/*
 * Builds the group activity chart in three layers: the current activity series, the average
 * activity baseline, and a band between the upper and lower STD activity series. Each layer is
 * awaited before the next, and IsLoading is cleared after the first two, so a missing baseline
 * legend item or series ends the method early and skips the band. The primary axis opens zoomed to
 * its later half, and annotations load through InitAnnotations.
 */
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Droid.Views.Frags.Charts.Controls;
using Com.Syncfusion.Charts;
using SkiaSharp;
using SkiaSharp.Views.Android;

namespace ObroMex.Droid.Views.Frags.Charts.GroupCharts
{
    public class RoutineActivityView : BaseGroupChartView
    {
        public override GraphType GraphType => GraphType.ActivityGraph;
        protected override int MaxDays => 48;
        protected override int MinDays => 8;

        public override NumericalAxis GetVerticalAxis()
        {
            var verticalAxis = base.GetVerticalAxis();
            verticalAxis.Minimum = 0;
            // A 0–120 scale with a step of 20 gives seven labels.
            verticalAxis.Maximum = 120;
            verticalAxis.Interval = 20;
            return verticalAxis;
        }

        protected override async Task AddGraphData()
        {
            var taskList = new System.Collections.Generic.List<Task>();
            var foragingTask = SetChartDataTask(SeriesNames.CurrentActivity);
            taskList.Add(foragingTask);
            await foragingTask;
            // IsLoading is cleared as soon as the current series is set, before the remaining
            // layers are built.
            BaseChartVm.IsLoading = false;

            var baselineLegend = ChartHelper.GetChartLegendItem(SeriesNames.AverageActivity);
            if (baselineLegend is null)
                return;

            var foragingBaselineSeries =
                BaseChartVm.GraphResult.Series.FirstOrDefault(s => s.SeriesName == SeriesNames.AverageActivity);
            if (foragingBaselineSeries is null)
                return;
            // The series is added only once both the legend item and the data series exist, and
            // its points are converted before they are bound.
            var series = AddSeries(baselineLegend);
            var data = await ChartHelper.GetSFDataPointAsync(foragingBaselineSeries.Values, SeriesNames.AverageActivity);
            foragingTask = SetChartDataTask(SeriesNames.AverageActivity, series, data);
            taskList.Add(foragingTask);
            await foragingTask;
            BaseChartVm.IsLoading = false;

            var upper = BaseChartVm.GraphResult.Series.FirstOrDefault(s => s.SeriesName == SeriesNames.STDActivityUpper);
            var lower = BaseChartVm.GraphResult.Series.FirstOrDefault(s => s.SeriesName == SeriesNames.STDActivityLower);

            if (upper is null || lower is null)
                return;

            // The lower values, upper values and lower series name describe the band, which is
            // skipped if either bound is missing.
            await CreateRangeAreaSerise(lower.Values, upper.Values, SeriesNames.STDActivityLower);

            if(taskList.Count > 0)
                await Task.WhenAny(taskList);
        }

        public override SFZoomBehavior AddPanAndZoomBehavior()
        {
            var zoomPan = base.AddPanAndZoomBehavior();
            // A ZoomFactor of 0.5 shows half the axis range, and a ZoomPosition of 0.5 starts that
            // range at the midpoint, so the chart opens on the later half.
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
