/*
 * Provides the shared behavior of the cow health charts. Raw eating, rumination and suckling
 * columns sit on a right-hand axis from 0 to 60, and an activity trend line is kept as well.
 * ChangeZoom shows either the raw columns or the trend, never both at once, and switches the
 * legend to match. Subclasses call AddRightAxis before SetSeriesVisibility, because each raw
 * column series is attached to that axis, and they store the returned series in the BarSerise
 * fields. AddHealthSerise and AddHealthThresholdSerise add the health range band and the threshold
 * line, and they return quietly when the data is absent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Com.Syncfusion.Charts;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.ViewModels.Cards;

namespace ObroMex.Droid.Views.Frags.Charts
{
	public abstract class BaseHealthChartView : BaseCowChartView
	{
		/// <summary>
		/// The activity trend series is kept so that ShowBarSeries and HideBarSeries can switch it.
		/// </summary>
		protected override void OnSeriesAdded(ChartSeries series, SeriesNames seriesName)
		{
			if (seriesName == SeriesNames.ActivityTrend)
			{
				ActivityTrendSerise = series;
			}
		}

		/// <summary>
		/// These stay null while the matching raw series is not selected, which is why every toggle
		/// checks for null.
		/// </summary>
		protected ChartSeries BarSeriseRawEating;
		protected ChartSeries BarSeriseRawRumination;
		protected ChartSeries BarSeriseRawSuckling;
		protected ChartSeries ActivityTrendSerise;
		protected NumericalAxis RightAxis;

		public override void ChangeZoom(float start, float end, ChartAxis
			axis)
		{
			base.ChangeZoom(start, end, axis);
			// A start of 30 or more shows the raw columns. Anything below that shows the trend
			// line instead.
			if (start >= 30)
			{
				ShowBarSeries();
			}
			else
			{
				HideBarSeries();
			}
		}

		public void ShowBarSeries()
		{
			if (BarSeriseRawRumination != null)
			{
				BarSeriseRawRumination.Visibility = Visibility.Visible;
			}

			if (BarSeriseRawEating != null)
			{
				BarSeriseRawEating.Visibility = Visibility.Visible;
			}

			if (BarSeriseRawSuckling != null)
			{
				BarSeriseRawSuckling.Visibility = Visibility.Visible;
			}

			if (ActivityTrendSerise != null)
			{
				ActivityTrendSerise.Visibility = Visibility.Gone;
			}

			ChartVm.SetLegend(true);
		}

		public void HideBarSeries()
		{
			if (BarSeriseRawRumination != null)
			{
				BarSeriseRawRumination.Visibility = Visibility.Gone;
			}

			if (BarSeriseRawEating != null)
			{
				BarSeriseRawEating.Visibility = Visibility.Gone;
			}

			if (BarSeriseRawSuckling != null)
			{
				BarSeriseRawSuckling.Visibility = Visibility.Gone;
			}

			if (ActivityTrendSerise != null)
			{
				ActivityTrendSerise.Visibility = Visibility.Visible;
			}

			ChartVm.SetLegend(false);
		}

		public void AddRightAxis()
		{
			// The axis is created only once. Later calls reuse it for every raw series.
			if (RightAxis != null)
			{
				return;
			}

			RightAxis = new NumericalAxis();
			RightAxis.LabelStyle.LabelsPosition = AxisElementPosition.Outside;
			RightAxis.TickPosition = AxisElementPosition.Outside;
			RightAxis.OpposedPosition = true;
			RightAxis.MajorTickStyle.StrokeColor = Color.Transparent;
			RightAxis.ShowMajorGridLines = false;
			RightAxis.Maximum = 60;
			RightAxis.Minimum = 0;
		}

		/// <summary>
		/// Returns null when the setup entry is missing or not selected. Otherwise it returns the
		/// series that was passed to the callback, captured through res.
		/// </summary>
		protected async Task<ChartSeries> SetSeriesVisibility(SetupInfoModel model, SeriesNames seriesNames)
		{
			ChartSeries res = null;
			if (model != null && model.IsSelected)
			{
				await SetChartDataTask(seriesNames, (obj) =>
				{
					((StackingColumnSeries)obj).YAxis = RightAxis;
					if (Chart != null)
					{
						// The initial visibility follows the current zoom: columns show only when
						// the primary axis is zoomed to 5% or less of its range.
						if (Chart.PrimaryAxis.ZoomFactor <= 0.05)
						{
							obj.Visibility = Visibility.Visible;
						}
						else
						{
							obj.Visibility = Visibility.Gone;
						}
					}

					res = obj;
				});
			}

			return res;
		}

		/// <summary>
		/// Runs on the thread pool, and any exception is logged rather than passed to the caller.
		/// </summary>
		protected Task AddHealthSerise()
		{
			return Task.Run(async () =>
			{
				try
				{
					if (token.IsCancellationRequested || ChartVm.GraphResult == null || ChartVm.GraphResult.Series == null || ChartVm.HealthUpper == null || ChartVm.HealthUpper.Values == null)
					{
						return;
					}

					var upper = ChartVm.HealthUpper;
					// The lower edge of the band is the GraphResult series that has the same name
					// as HealthUpper.
					var down = ChartVm.GraphResult.Series.FirstOrDefault(s => s.SeriesName == upper.SeriesName);
					await CreateRangeAreaSerise(upper.Values, down.Values, upper.SeriesName);
				}
				catch (Exception ex)
				{
					LogService.HandleException(ex);
				}
			});
		}

		/// <summary>
		/// Returns without adding anything when there is no legend item or no HealthThreshold
		/// series in the result. Otherwise it builds the series from the item and fills it with
		/// converted points.
		/// </summary>
		protected async Task AddHealthThresholdSerise()
		{
			var item = ChartHelper.GetChartLegendItem(SeriesNames.HealthThreshold);
			if (token.IsCancellationRequested || ChartVm.GraphResult == null || ChartVm.GraphResult.Series == null || item == null)
			{
				return;
			}

			var result = ChartVm.GraphResult.Series.FirstOrDefault(s => s.SeriesName == SeriesNames.HealthThreshold);
			if (result == null)
			{
				return;
			}

			var healthSeries = AddSeries(item);
			var points = await ChartHelper.GetSFDataPointAsync(result.Values, SeriesNames.HealthThreshold);
			await SetChartDataTask(SeriesNames.HealthThreshold, healthSeries, points);
		}
	}
}
