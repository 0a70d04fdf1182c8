/*
 * Draws the cow reproduction graph. The heat trend area is added first on a 0–100 scale, and then
 * any selected rumination, eating and activity series follow, along with the annotations. If any
 * of those three series is selected, the heat trend moves to a 0–100 axis on the right and the
 * chart keeps its normal vertical axis. Otherwise the 0–100 axis with grid lines becomes the
 * chart's only vertical axis.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics;
using Com.Syncfusion.Charts;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup.Cow;

namespace ObroMex.Droid.Views.Frags.Charts.CowCharts
{
	public class HeatChartView : BaseCowChartView
	{
		public override GraphType GraphType => GraphType.RepoductionGraph;

		public Task DefualtSerise()
		{
			return SetChartDataTask(SeriesNames.HeatTrend, (obj) =>
			{
				// With no view model or setting, the series keeps the axis it already has.
				if (BaseChartVm == null || BaseChartVm.CurrentChartSetting == null)
				{
					return;
				}

				var model = BaseChartVm.CurrentChartSetting.ProtectedSetupModel as HeatSetupModel;
				if (model == null)
				{
					return;
				}

				// Only ActivityTrend is checked for null here, so DailyRumination and DailyEating
				// are expected to exist on the setup model.
				if (model.Series.DailyRumination.IsSelected || model.Series.DailyEating.IsSelected || (model.Series.ActivityTrend != null && model.Series.ActivityTrend.IsSelected))
				{
					((AreaSeries)obj).YAxis = GetHeatTrendVerticalAxis(false);
					Chart.SecondaryAxis = GetVerticalAxis();
				}
				else
				{
					var axis = GetHeatTrendVerticalAxis(true);
					axis.ShowMajorGridLines = true;
					Chart.SecondaryAxis = axis;
				}
			});
		}

		protected override async Task AddGraphData()
		{
			if (BaseChartVm.GraphResult == null || BaseChartVm.GraphResult.Series == null)
			{
				return;
			}

			var model = BaseChartVm.CurrentChartSetting.ProtectedSetupModel as HeatSetupModel;
			if (model == null)
			{
				return;
			}

			var taskList = new List<Task>();

			// The heat trend is awaited first so the axis choice is made before the other series
			// are added.
			await DefualtSerise();

			SetChartSeries(model.Series.DailyRumination, SeriesNames.DailyRumination, taskList);
			SetChartSeries(model.Series.DailyEating, SeriesNames.DailyEating, taskList);
			SetChartSeries(model.Series.ActivityTrend, SeriesNames.ActivityTrend, taskList);

			await InitAnnotations(ChartVm.AnnotationWrappers.Value, model.Events.IsSelected).ConfigureAwait(false);
		}

		/// <summary>
		/// A true isLeft puts the axis on the left side, with OpposedPosition set to false. A false
		/// isLeft opposes it to the right. Both scales run from 0 to 100.
		/// </summary>
		public NumericalAxis GetHeatTrendVerticalAxis(bool isLeft)
		{
			var axis2 = new NumericalAxis();
			axis2.LabelStyle.LabelsPosition = AxisElementPosition.Outside;
			axis2.TickPosition = AxisElementPosition.Outside;
			axis2.OpposedPosition = isLeft == true ? false : true;
			axis2.MajorTickStyle.StrokeColor = Color.Transparent;
			axis2.ShowMajorGridLines = false;
			axis2.Maximum = 100;
			axis2.Minimum = 0;
			return axis2;
		}
	}
}
