/*
 * Draws the group daily heat-stress graph. Up to three average series are added according to the
 * setup, and a threshold line is added when the result provides one. Annotations are always drawn
 * with events on. The opening zoom changes the base 180-day window to the second half of the axis.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup.Group;
using ObroMex.Droid.Views.Frags.Charts.Controls;

namespace ObroMex.Droid.Views.Frags.Charts.GroupCharts
{
	public class DailyHeatstressView : BaseDailyHeatstressView
	{
		public override GraphType GraphType => GraphType.GroupDailyHeatStressGraph;

		protected override async Task AddGraphData()
		{
			var model = BaseChartVm.CurrentChartSetting.ProtectedSetupModel as GroupDailyHeatStressSetupModel;
			if (model == null)
			{
				return;
			}

			var taskList = new List<Task>();

			SetChartSeries(model.Series.AverageDailyPanting, SeriesNames.AverageDailyPanting, taskList);
			SetChartSeries(model.Series.AverageDailyRumination, SeriesNames.AverageDailyRumination, taskList);
			SetChartSeries(model.Series.AverageDailyEating, SeriesNames.AverageDailyEating, taskList);

			if (BaseChartVm.GraphResult.ThresholdLine.HasValue)
			{
				AddThreshold(BaseChartVm.GraphResult.ThresholdLine.Value, 2, "#E42420");
			}

			if (taskList.Count > 0)
			{
				// The method continues once the first selected series finishes. The others may
				// still be loading.
				await Task.WhenAny(taskList);
			}
		}

		protected override async Task AddAnnotations()
		{
			await InitAnnotations(ChartVm.AnnotationWrappers.Value, true).ConfigureAwait(false);
		}

		public override SFZoomBehavior AddPanAndZoomBehavior()
		{
			var zoomBehavior = base.AddPanAndZoomBehavior();
			// A factor of 0.5 at position 0.5 shows the right half of the axis, which is 210 of
			// 420 days. The base maximum zoom level of 30 still applies.
			Chart.PrimaryAxis.ZoomFactor = 0.5;
			Chart.PrimaryAxis.ZoomPosition = 0.5;

			return zoomBehavior;
		}
	}
}
