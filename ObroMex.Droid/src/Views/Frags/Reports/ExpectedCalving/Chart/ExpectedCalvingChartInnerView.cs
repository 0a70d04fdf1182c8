/*
 * Draws the expected calving chart, with dates across and a numeric axis up, inside the chart
 * pager with zoom turned off. AddGraphData fills the Pregnant series and then the Bred series from
 * the view model. It then asks the view model for a y-axis tick size and maximum, and swaps in a
 * new secondary axis when one is given. The view model's loading flag is cleared whether the load
 * succeeds, throws or returns early.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.ViewModels.ExpectedCalving.Chart;
using Com.Syncfusion.Charts;
using ObroMex.Droid.Utiles;
using ObroMex.Droid.Views.Frags.Charts;
using ObroMex.Droid.Views.Frags.Charts.Controls;
using MvvmCross.Binding.BindingContext;
using Android.Content.Res;

namespace ObroMex.Droid.Views.Frags.Reports.ExpectedCalving.Chart
{
    public class ExpectedCalvingChartInnerView : BaseChartView
    {
        public ExpectedCalvingChartViewModel ChartVm => ViewModel as ExpectedCalvingChartViewModel;

        public override GraphType GraphType => GraphType.ExpectedCalving;

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // The status bar is hidden in landscape and shown again in any other orientation.
            AppThemeUtil.StatusBarHidden(Activity, newConfig.Orientation == Orientation.Landscape);
        }

        public override NumericalAxis GetVerticalAxis()
        {
            var axis = new NumericalAxis
            {
                TickPosition = AxisElementPosition.Outside,
                LabelStyle =
                {
                    LabelsPosition = AxisElementPosition.Outside,
                    TextColor = AppThemeUtil.GetAppColor("#053040")
                },
                ShowMinorGridLines = false,
                ShowMajorGridLines = true,
                MajorGridLineStyle =
                {
                    StrokeColor = AppThemeUtil.GetAppColor("#9FA1A1"),
                    StrokeWidth = 2
                }
            };

            return axis;
        }

        public override SFZoomBehavior AddPanAndZoomBehavior()
        {
            var zoomBehavior = base.AddPanAndZoomBehavior();
            // Zooming is switched off and the zoom level is capped at 1, so the chart stays at
            // full extent; other settings from the base behaviour are kept.
            zoomBehavior.ZoomingEnabled = false;   
            zoomBehavior.MaximumZoomLevel = 1f;
            return zoomBehavior;
        }

        protected override async Task AddGraphData()
        {
            try
            {
                // Returns before drawing if the load was cancelled or there is no result or
                // series; the finally block still clears IsLoading.
                if (token.IsCancellationRequested || ChartVm.GraphResult == null || ChartVm.GraphResult.Series == null)
                {
                    return;
                }

                // Pregnant is added before Bred, so the series are always set in this order.
                await SetChartDataTask(SeriesNames.Pregnant, null);
                await SetChartDataTask(SeriesNames.Bred, null);

                var tick = ChartVm.HandleYAxisResolution();

                // Item1 is the tick interval and Item2 the maximum. For example, (5, 40) gives
                // ticks every 5 up to 40, while an interval of -1 keeps the current axis.
                if (tick.Item1 > -1)
                {
                    UpdateAxis(tick.Item1, tick.Item2);
                }

            }
            catch (Exception e)
            {
                LogService.HandleException(e);
            }
            finally
            {
                ChartVm.IsLoading = false;
            }
        }
     
        protected override DateTimeAxis GetHorizontalAxis()
        {
            var axis = new DateTimeAxis
            {
                ShowMinorGridLines = false,
                ShowMajorGridLines = false,
                LabelStyle =
                    {
                        TextColor = AppThemeUtil.GetAppColor("#053040")
                    },
                MajorGridLineStyle =
                {
                    StrokeColor = AppThemeUtil.GetAppColor("#9FA1A1"),
                    StrokeWidth = 2
                }
            };
            // Label text is handled by AxisXWithMonth, which runs as each label is created.
            axis.LabelCreated += AxisXWithMonth;
            return axis;
        }

        protected override void BindViewModel()
        {
            var set = this.CreateBindingSet<ExpectedCalvingChartInnerView, ExpectedCalvingChartViewModel>();
            set.Bind(this).For(v => v.HasData).To(cvm => cvm.HasData);
            set.Bind(this).For(v => v.SelectedGraph).To(cvm => cvm.SelectedGraph);
            set.Apply();
        }

        private void UpdateAxis(double tickSize, int maxTick)
        {
            // A fresh axis is built from GetVerticalAxis so its styling is kept; a maxTick of -1
            // leaves Maximum unset.
            var axis = GetVerticalAxis();

            if (maxTick > -1)
            {
                axis.Maximum = maxTick;
            }

            axis.Interval = tickSize;
            Chart.SecondaryAxis = axis;
        }
    }
}
