/*
 * Draws the single-cow health graph from a HealthSetupModel. Daily rumination is awaited first and
 * the loading flag is cleared after it. The health band, threshold, optional eating and activity
 * series then load together while annotations are placed. After all of them finish, the selected
 * raw columns are added one at a time and kept for zoom switching.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;
using Com.Syncfusion.Charts;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Chart.Setup.Cow;

namespace ObroMex.Droid.Views.Frags.Charts.CowCharts
{
	public class HealthChartView : BaseHealthChartView
	{
		public override GraphType GraphType => GraphType.HealthGraph;

		protected override async Task AddGraphData()
		{
			try
			{
				if (token.IsCancellationRequested || ChartVm.GraphResult == null || ChartVm.GraphResult.Series == null)
				{
					return;
				}

				var model = ChartVm.CurrentChartSetting.ProtectedSetupModel as HealthSetupModel;
				if (model == null)
				{
					return;
				}

				var taskList = new List<Task>();

				// The right axis must exist before SetSeriesVisibility assigns it to the raw
				// columns.
				AddRightAxis();

				await SetChartDataTask(SeriesNames.DailyRumination);

				ChartVm.IsLoading = false;
				taskList.Add(AddHealthSerise());
				taskList.Add(AddHealthThresholdSerise());

				SetChartSeries(model.Series.DailyEating, SeriesNames.DailyEating, taskList);
				SetChartSeries(model.Series.ActivityTrend, SeriesNames.ActivityTrend, taskList);

				await InitAnnotations(ChartVm.AnnotationWrappers.Value, model.Events.IsSelected);

				if (taskList.Count > 0)
				{
					await Task.WhenAll(taskList);
				}

				// These three assignments run only after the WhenAll above. Each field stays null
				// if its series is not selected.
				BarSeriseRawRumination = await SetSeriesVisibility(model.Series.RawRumination, SeriesNames.RawRumination);
				BarSeriseRawEating = await SetSeriesVisibility(model.Series.RawEating, SeriesNames.RawEating);
				BarSeriseRawSuckling = await SetSeriesVisibility(model.Series.RawSuckling, SeriesNames.RawSuckling);
			}
			catch (Exception ex)
			{
				LogService.HandleException(ex);
			}
		}
	}
}
