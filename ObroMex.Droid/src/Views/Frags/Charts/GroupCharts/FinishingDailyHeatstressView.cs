/*
 * Sets up the finishing group daily heat stress chart on top of BaseDailyHeatstressView. It plots
 * average panting, rumination and eating from a FinishingGroupDailyHeatStressSetupModel. It adds a
 * threshold line when the graph result carries one and loads annotations through InitAnnotations.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup.Group;
using Com.Syncfusion.Charts;
using SkiaSharp;
using SkiaSharp.Views.Android;

namespace ObroMex.Droid.Views.Frags.Charts.GroupCharts
{
    public class FinishingDailyHeatstressView : BaseDailyHeatstressView
    {
        public override GraphType GraphType => GraphType.FinishingGroupDailyHeatStressGraph;

        protected override async Task AddGraphData()
        {
            // Any other setup model type leaves the chart without series or threshold.
            if (!(BaseChartVm.CurrentChartSetting.ProtectedSetupModel is FinishingGroupDailyHeatStressSetupModel setupModel))
                return;

            var taskList = new List<Task>();

            SetChartSeries(setupModel.Series.AverageDailyPanting, SeriesNames.AverageDailyPanting, taskList);

            SetChartSeries(setupModel.Series.AverageDailyRumination, SeriesNames.AverageDailyRumination, taskList);

            SetChartSeries(setupModel.Series.AverageDailyEating, SeriesNames.AverageDailyEating, taskList);

            if (BaseChartVm.GraphResult.ThresholdLine != null)
            {
                // The threshold value comes from the graph result, while 2 and the hex colour
                // string are fixed arguments to AddThreshold.
                AddThreshold(BaseChartVm.GraphResult.ThresholdLine.Value, 2, "#E42420");
            }

            // Runs only if SetChartSeries added tasks, and resumes once any one of them finishes.
            if (taskList.Count > 0)
                await Task.WhenAny(taskList);

        }

        protected override async Task AddAnnotations()
        {
            await InitAnnotations(ChartVm.AnnotationWrappers.Value, true).ConfigureAwait(false);
        }
    }
}
