/*
 * Abstract Android fragment that creates a Syncfusion SfChart on demand and fills it with series
 * drawn from an ICardChartViewModel. Setting SelectedGraph to an item whose GraphType matches the
 * subclass builds the chart and adds it to the root view, so OnCreateView must already have
 * inflated that view. Setting HasData to true then starts the subclass's AddGraphData and attaches
 * trackball, zoom and annotations; setting it to false clears them. Each series is built from its
 * legend setting, bound to data points on a worker task, added to the chart on its UI thread and
 * recorded in currentSeries. OnDestroyView tears the chart down unless the view model is
 * navigating to setup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Views;
using Com.Syncfusion.Charts;
using ObroMex.Core.Helpers;
using ObroMex.Core.IProviders;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.ViewModels.Cards.Infra;
using ObroMex.Droid.CustomViews;
using ObroMex.Droid.Utiles;
using ObroMex.Droid.Views.Frags.Charts.Controls;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.Charts
{
    public abstract class BaseChartView : CustomMvxFragmentCache
    {
        protected readonly ILogService LogService = AppServices.GetIocDependcy<ILogService>();
        /// <summary>
        /// Read only in GetHorizontalAxis when the chart is built, so changing it later leaves the
        /// label handler of an existing axis unchanged.
        /// </summary>
        protected bool IsDisplayDays = true;
        private ViewGroup _rootView;
        /// <summary>
        /// Date of the label formatted most recently; AxisXWithDays compares each new label with
        /// it, so each label's text depends on the label formatted just before it.
        /// </summary>
        private DateTime dateTime;
        /// <summary>
        /// Replaced with a new source each time the chart is created or a load starts; ClearData
        /// and OnDestroyView cancel it.
        /// </summary>
        protected CancellationTokenSource token;
        protected SFZoomBehavior Zoom;
        protected SFCustomTarackballBehavior TrackballBechavior;
        private ChartTypeItem _selectedGraph;
        private bool _hasData;
        /// <summary>
        /// When false, setting SelectedGraph never creates the chart.
        /// </summary>
        protected bool IsChartCreationNeeded { get; set; } = true;
        /// <summary>
        /// Filled by OnSeriesAdded; only the first series added under a name is kept, and ClearData
        /// does not empty it.
        /// </summary>
        protected Dictionary<SeriesNames, ChartSeries> currentSeries = new Dictionary<SeriesNames, ChartSeries>();
        protected ICardChartViewModel BaseChartVm => ViewModel as ICardChartViewModel;
        protected SfChart Chart { get; set; }

        public abstract GraphType GraphType { get; }

        public ChartTypeItem SelectedGraph
        {
            get { return _selectedGraph; }
            set
            {
                _selectedGraph = value;
                // The chart is built at most once: after the first match Chart is no longer null,
                // so later selections only store the value.
                if (SelectedGraph != null && SelectedGraph.GraphType == GraphType && Chart == null && IsChartCreationNeeded)
                {
                    _rootView.AddView(CreateChart());
                }
            }
        }

        public bool HasData
        {
            get { return _hasData; }
            set
            {
                // Returning on an unchanged value keeps repeated sets to true from loading data
                // and adding the behaviors a second time.
                if (_hasData == value)
                    return;
                _hasData = value;
                // Without a chart the flag is stored and nothing loads; building the chart later
                // through SelectedGraph does not load data on its own.
                if (Chart == null) return;

                if (!_hasData)
                {
                    ClearData();
                }
                else
                {
                    if (SelectedGraph != null && SelectedGraph.GraphType == GraphType)
                    {
                        // Loading is not awaited, so the behaviors and annotations below are added
                        // before any series arrives.
                        SetData().SafeFireAndForget(true, null);
                        Chart.Behaviors.Add(AddChartTrackBallBehavior());
                        Chart.Behaviors.Add(AddPanAndZoomBehavior());
                        AddAnnotations().SafeFireAndForget(false, null);
                    }
                }
            }
        }

        protected virtual Task AddAnnotations()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Errors from AddGraphData are logged rather than thrown, and the finally block clears the
        /// view model's IsLoading on success and on failure alike.
        /// </summary>
        private async Task SetData()
        {
            token = new CancellationTokenSource();
            try
            {
                await AddGraphData();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
            }
            finally
            {
                BaseChartVm.IsLoading = false;
            }
        }

        /// <summary>
        /// Subclasses load their series here, usually through SetChartSeries and SetChartDataTask.
        /// </summary>
        protected abstract Task AddGraphData();

        protected abstract void BindViewModel();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.graphs_container, null) as ViewGroup;
            // A chart kept by OnDestroyView, when navigation to setup was pending, is attached to
            // the new root view rather than rebuilt.
            if (Chart != null)
                _rootView.AddView(Chart);
            BindViewModel();
            return _rootView;
        }

        /// <summary>
        /// Unlike the override above, this overload inflates the given layout and does not
        /// re-attach an existing chart.
        /// </summary>
        public View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState, int resourceId)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(resourceId, null) as ViewGroup;
            BindViewModel();
            return _rootView;
        }

        /// <summary>
        /// Both axes come from virtual getters, so subclasses can change them without overriding
        /// this method.
        /// </summary>
        protected virtual SfChart CreateChart()
        {
            token = new CancellationTokenSource();

            Chart = new SfChart(this.Context);
            Chart.PrimaryAxis = GetHorizontalAxis();
            Chart.SecondaryAxis = GetVerticalAxis();

            return Chart;
        }

        public virtual NumericalAxis GetVerticalAxis()
        {
            NumericalAxis verticalAxis = new NumericalAxis()
            {
                TickPosition = AxisElementPosition.Outside,
                ShowMinorGridLines = true,
                MajorGridLineStyle = { StrokeColor = AppThemeUtil.GetAppColor("#9FA1A1"), StrokeWidth = 2f },
            };
            verticalAxis.LabelStyle.LabelsPosition = AxisElementPosition.Outside;


            return verticalAxis;
        }

        protected virtual DateTimeAxis GetHorizontalAxis()
        {
            DateTimeAxis horizontalAxis = new DateTimeAxis
            {
                ShowMinorGridLines = false,
                ShowMajorGridLines = false,
                MajorGridLineStyle = { StrokeColor = AppThemeUtil.GetAppColor("#9FA1A1"), StrokeWidth = 2f }
            };
            if (IsDisplayDays)
            {
                horizontalAxis.LabelCreated += AxisXWithDays;
            }
            else
            {
                horizontalAxis.LabelCreated += AxisXWithMonth;
            }

            return horizontalAxis;
        }


        /// <summary>
        /// Shows the date when a label falls on a different day from the previous label and the
        /// time otherwise. Example, if the provider gives "Mar 3" for both: labels at Mar 3 00:00,
        /// Mar 3 06:05 and Mar 4 00:00 become "Mar 3", "6:05" and "Mar 4"; the hour is not padded,
        /// the minutes are padded to two digits.
        /// </summary>
        public void AxisXWithDays(object sender, ChartAxis.LabelCreatedEventArgs e)
        {
            var userService = Mvx.IoCProvider.Resolve<IDateTimeProvider>();

            var prev = userService.GetDateTimeFormatted(dateTime, "MMM d");
            dateTime = DateTime.FromOADate(e.AxisLabel.Position);
            string strLabel = string.Empty;
            if (prev == userService.GetDateTimeFormatted(dateTime, "MMM d"))
            {
                strLabel = dateTime.Hour.ToString() + ":" + dateTime.Minute.ToString("00");
            }
            else
            {
                strLabel = userService.GetDateTimeFormatted(dateTime, "MMM d");
            }

            e.AxisLabel.LabelContent = strLabel;
        }


        /// <summary>
        /// Day intervals show month and day, any other interval type shows only the month; this
        /// relies on the primary axis being the DateTimeAxis built by GetHorizontalAxis.
        /// </summary>
        public void AxisXWithMonth(object sender, ChartAxis.LabelCreatedEventArgs e)
        {
            dateTime = DateTime.FromOADate(e.AxisLabel.Position);
            var axis = (DateTimeAxis)Chart.PrimaryAxis;
            var userService = Mvx.IoCProvider.Resolve<IDateTimeProvider>();
            if (axis.ActualIntervalType == DateTimeIntervalType.Days)
            {
                e.AxisLabel.LabelContent = userService.GetDateTimeFormatted(dateTime, "MMM d");
            }
            else
            {
                e.AxisLabel.LabelContent = userService.GetDateTimeFormatted(dateTime, "MMM");
            }
        }

        /// <summary>
        /// A null or unselected setup adds nothing, and so does a null task; the caller can then
        /// await every collected task together.
        /// </summary>
        protected void SetChartSeries(SetupInfoModel series, SeriesNames seriesName, List<Task> taskList)
        {
            if (series != null && series.IsSelected)
            {
                var taskSrevice = SetChartDataTask(seriesName);
                if (taskSrevice != null)
                {
                    taskList.Add(taskSrevice);
                }
            }
        }

        protected virtual void ClearData()
        {
            // Cancelling first signals the current load before the chart content is removed.
            token?.Cancel();
            if (Chart != null && Chart.Series != null)
            {
                for (int i = 0; i < Chart.Series.Count; i++)
                {
                    // Each series' ItemsSource is set to null before the series collection is
                    // cleared.
                    Chart.Series[i].ItemsSource = null;
                }

                TrackballBechavior = null;
                Chart?.Behaviors?.Clear();
                Chart?.Series?.Clear();
                Chart?.Annotations?.Clear();
                ((NumericalAxis)Chart?.SecondaryAxis)?.StripLines.Clear();
            }
        }

        /// <summary>
        /// Creating Trackball behavior in Charts.
        /// </summary>
        public virtual SFCustomTarackballBehavior AddChartTrackBallBehavior()
        {
            // Kept in a field so subclasses can reach the trackball after it is attached;
            // ClearData sets the field back to null.
            TrackballBechavior = new SFCustomTarackballBehavior();
            TrackballBechavior.ShowLabel = true;
            TrackballBechavior.ShowLine = true;
            return TrackballBechavior;

        }

        /// <summary>
        /// Creating Pan And Zoom behavior in Charts.
        /// </summary>
        public virtual SFZoomBehavior AddPanAndZoomBehavior()
        {
            Zoom = new SFZoomBehavior();
            // Zooming and panning act only along the horizontal date axis.
            Zoom.ZoomMode = ZoomMode.X;
            Zoom.ZoomingEnabled = true;
            return Zoom;
        }


        /// <summary>
        /// It creates a series according to the legend setting.
        /// </summary>
        /// <param name="legend">Legend.</param>
        /// <returns>ChartSeriese.</returns>
        public ChartSeries AddSeries(ChartLegendItem legend)
        {
            ChartSeries lineSeries;
            // Every series type uses the legend's line color except Scatter; any other type
            // returns null with no series built.
            switch (legend.Setting.SeriesType)
            {
                case SeriesTypes.Line:
                    lineSeries = new LineSeries()
                    {
                        StrokeWidth = (float)legend.Setting.StrokeThickness,
                        Color = AppThemeUtil.GetAppColor(legend.Setting.SeriesLineColor)
                    };
                    break;

                case SeriesTypes.Area:
                     lineSeries = new CustomAreaSeries()
                    {
                        StrokeColor = AppThemeUtil.GetAppColor(legend.Setting.SeriesLineColor),
                        Color = AppThemeUtil.GetAppColor(legend.Setting.SeriesAreaColor),
                    };
                    break;

                case SeriesTypes.Bar:
                    lineSeries = new StackingColumnSeries()
                    {
                        Color = AppThemeUtil.GetAppColor(legend.Setting.SeriesLineColor),
                    };
                    break;
                case SeriesTypes.Scatter:
                    // Scatter is drawn as a LineSeries with a fixed color string instead of the
                    // legend's color.
                    lineSeries = new LineSeries()
                    {
                        Color = AppThemeUtil.GetAppColor("#00000000"),
                    };
                    break;
                default:
                    return null;
            }
            lineSeries.EnableAnimation = true;
            // The label is the SeriesName enum value as text.
            lineSeries.Label = legend.Setting.SeriesName.ToString();

            return lineSeries;
        }

        /// <summary>
        /// Finds the legend item and the matching result series by name; if either is missing
        /// nothing happens. Otherwise the raw values become data points through ChartHelper and the
        /// overload below binds and adds the series.
        /// </summary>
        public async Task SetChartDataTask(SeriesNames seriesName, Action<ChartSeries> seriesHandle = null)
        {
            var legend = BaseChartVm?.LegendItems.FirstOrDefault(l => l.Setting.SeriesName == seriesName);
            if (legend != null)
            {
                var standardSeries = BaseChartVm.GraphResult?.Series?.FirstOrDefault(s => s.SeriesName == legend.Setting.SeriesName);
                if (standardSeries != null)
                {
                    var series = AddSeries(legend);
                    var collDataPoints = await ChartHelper.GetSFDataPointAsync(standardSeries.Values, seriesName);
                    await this.SetChartDataTask(seriesName, series, collDataPoints, seriesHandle);
                }
            }
        }

        public Task SetChartDataTask(SeriesNames seriesName, ChartSeries series, ObservableCollection<SFDataPoint> sfDataPoints, Action<ChartSeries> seriesHandle = null)
        {
            // Binding runs on a worker task; adding to the chart is posted to the chart's UI
            // thread.
            return Task.Run(() =>
            {
                try
                {
                    var xyDataSeries = series as XyDataSeries;

                    xyDataSeries.ItemsSource = sfDataPoints;
                    // The binding paths name the SFDataPoint properties holding the x date and the
                    // y value.
                    xyDataSeries.XBindingPath = "Date";
                    xyDataSeries.YBindingPath = "Data";
                    // If Chart is null when the task runs, nothing is posted and the series is
                    // never added; the inner check covers a chart cleared before the posted action
                    // runs.
                    Chart?.Post(() =>
                    {
                        // The caller's handler sees the series before it is added to the chart.
                        seriesHandle?.Invoke(series);
                        if (Chart != null && Chart.Series != null)
                        {
                            Chart.Series.Add(series);
                            OnSeriesAdded(series, seriesName);
                        }
                    });
                }
                catch (TaskCanceledException ex)
                {
                    Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
                }
            });
        }

        /// <summary>
        /// Adds a colored band on the vertical axis from startPoint across size units, e.g. start
        /// 70 and size 10 shade values 70 to 80. ClearData removes these bands.
        /// </summary>
        public void AddThreshold(int startPoint, int size, string color)
        {
            var targetyTag = new NumericalStripLine();
            targetyTag.Start = startPoint;
            targetyTag.Width = size;
            var targetTag = AppThemeUtil.GetAppColor(color);
            targetyTag.FillColor = targetTag;
            (Chart.SecondaryAxis as NumericalAxis).StripLines.Add(targetyTag);
        }

        /// <summary>
        /// Runs on the UI thread right after each series is added to the chart.
        /// </summary>
        protected virtual void OnSeriesAdded(ChartSeries series, SeriesNames seriesName)
        {
            if (!currentSeries.ContainsKey(seriesName))
            {
                currentSeries.Add(seriesName, series);
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Removing the chart from the old root view lets OnCreateView attach it to a new one.
            _rootView.RemoveAllViews();
            _rootView = null;
            // When navigating to setup, the chart and its data are kept for re-attachment;
            // otherwise loading is cancelled and the chart is discarded.
            if (BaseChartVm?.NavigateToSetup != true)
            {
                token?.Cancel();
                ClearData();
                (Chart as ViewGroup)?.ClearDisappearingChildren();
                Chart = null;
            }
        }
    }
}
