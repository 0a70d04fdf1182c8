/*
 * Sets up group charts of daily heat-stress data with a 7 to 420 day range, no day labels on the
 * time axis and a fixed vertical scale from 0 to 800, and it opens zoomed to the latest 180 days.
 */
using Com.Syncfusion.Charts;
using ObroMex.Droid.Views.Frags.Charts.Controls;

namespace ObroMex.Droid.Views.Frags.Charts
{
	public abstract class BaseDailyHeatstressView : BaseGroupChartView
	{
		protected override int MaxDays => 420;

		protected override int MinDays => 7;

		protected override DateTimeAxis GetHorizontalAxis()
		{
			IsDisplayDays = false;
			return base.GetHorizontalAxis();
		}

		public override NumericalAxis GetVerticalAxis()
		{
			var axis = base.GetVerticalAxis();
			axis.Maximum = 800;
			axis.Minimum = 0;
			return axis;
		}

		public override SFZoomBehavior AddPanAndZoomBehavior()
		{
			var res = base.AddPanAndZoomBehavior();
			if (Zoom != null)
			{
				// Integer division gives 420 / 7 = 60, which is halved to a maximum zoom level of
				// 30.
				Zoom.MaximumZoomLevel = (float)(MaxDays / MinDays * 0.5);
			}

			// A window of 180 of 420 days is a factor of about 0.43, and a position of 1 minus
			// that puts the window at the right end.
			Chart.PrimaryAxis.ZoomFactor = (double)(180f / MaxDays);
			Chart.PrimaryAxis.ZoomPosition = (double)(1 - 180f / MaxDays);
			return res;
		}
	}
}
