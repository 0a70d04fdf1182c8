/*
 * Draws the finishing-stage health graph with the same steps as the cow health chart, but reads
 * HealthFinishingSetupModel. Rumination is drawn first, and the band, threshold, eating and trend
 * series run together with the annotations. Once all of them finish, the selected raw columns are
 * added in turn, placed on the right axis and stored so zoom changes can toggle them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;
using Com.Syncfusion.Charts;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup.Cow;

namespace ObroMex.Droid.Views.Frags.Charts.CowCharts
{
	public class HealthFinishingChartView : BaseHealthChartView
	{
		public override GraphType GraphType => GraphType.FinishingHealthGraph;

		protected override async Task AddGraphData()
		{
			try
			{
				if (token.IsCancellationRequested || ChartVm.GraphResult == null || ChartVm.GraphResult.Series == null)
				{
					return;
				}

				var model = ChartVm.CurrentChartSetting.ProtectedSetupModel as HealthFinishingSetupModel;
				if (model == null)
				{
					return;
				}

				var taskList = new List<Task>();

				AddRightAxis();

				await SetChartDataTask(SeriesNames.DailyRumination);

				// The spinner is hidden once rumination is drawn, while the other series are still
				// loading.
				ChartVm.IsLoading = false;
				taskList.Add(AddHealthSerise());
				taskList.Add(AddHealthThresholdSerise());

				SetChartSeries(model.Series.DailyEating, SeriesNames.DailyEating, taskList);
				SetChartSeries(model.Series.ActivityTrend, SeriesNames.ActivityTrend, taskList);

				await InitAnnotations(ChartVm.AnnotationWrappers.Value, model.Events.IsSelected);

				// Raw columns are added only after every parallel task has finished.
				if (taskList.Count > 0)
				{
					await Task.WhenAll(taskList);
				}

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
