/*
 * Builds the group rumination chart from the current rumination series, the average rumination
 * series, and a band between the upper and lower STD rumination series. The current series task is
 * started but not awaited at once. The average series is awaited, IsLoading is cleared, the band
 * is built, and the method finally waits on the current series task. The primary axis opens on its
 * later half, and annotations load through InitAnnotations.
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
    public class RoutineRuminationView : BaseGroupChartView
    {
        public override GraphType GraphType => GraphType.RuminationGraph;
        protected override int MaxDays => 48;
        protected override int MinDays => 8;

        public override NumericalAxis GetVerticalAxis()
        {
            var verticalAxis = base.GetVerticalAxis();
            // Only the range is fixed at 0–120, so the interval stays as the base axis sets it.
            verticalAxis.Maximum = 120;
            verticalAxis.Minimum = 0;
            return verticalAxis;
        }

        protected override async Task AddGraphData()
        {
            var taskList = new System.Collections.Generic.List<Task>();

            var ruminationLegend = ChartHelper.GetChartLegendItem(SeriesNames.CurrentRumination);
            // Without a legend item no series is added and nothing is plotted.
            if (ruminationLegend is null)
                return;

            var series = AddSeries(ruminationLegend);

            var ruminationSeries = BaseChartVm.GraphResult.Series.FirstOrDefault(s => s.SeriesName == SeriesNames.CurrentRumination);

            if (ruminationSeries is null)
                return;

            var data = await ChartHelper.GetSFDataPointAsync(ruminationSeries.Values, SeriesNames.CurrentRumination);


            // This task is not awaited here; it is kept in taskList and only waited on at the end
            // of the method.
            var ruminationTask = SetChartDataTask(SeriesNames.CurrentRumination, series, data);

            taskList.Add(ruminationTask);

            await SetChartDataTask(SeriesNames.AverageRumination);

            BaseChartVm.IsLoading = false;


            var upper = BaseChartVm.GraphResult.Series.FirstOrDefault(s => s.SeriesName == SeriesNames.STDRuminationUpper);
            var lower = BaseChartVm.GraphResult.Series.FirstOrDefault(s => s.SeriesName == SeriesNames.STDRuminationLower);

            // A missing bound skips both the band and the final wait on the current series task.
            if (upper is null || lower is null)
                return;

            await CreateRangeAreaSerise(lower.Values, upper.Values, SeriesNames.STDRuminationLower);

            if (taskList.Count > 0)
                await Task.WhenAny(taskList);

        }


        public override SFZoomBehavior AddPanAndZoomBehavior()
        {
            var zoomPan = base.AddPanAndZoomBehavior();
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
