/*
 * Configures a Syncfusion time-series chart for cow data, with a fixed 0–1000 vertical axis, a
 * weekly date axis and pan-and-zoom, and overlays event icons as view annotations. Annotations are
 * rebuilt whenever a zoom gesture ends or the zoom is reset, using the last zoom factor that
 * ChangeZoom recorded. Each rebuild clears the chart annotations and the view model's coordinate
 * map. It then asks every annotation wrapper for its annotations on a background task, registers
 * hour-rounded coordinate keys around each event, and posts the icon views to the chart's UI
 * thread. A cancellation source is replaced on each zoom end so that a stale rebuild stops adding
 * icons.
 */
using System.Collections.Generic;
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Com.Syncfusion.Charts;
using MvvmCross.Binding.BindingContext;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Core.ViewModels.Chart;
using ObroMex.Droid.Utiles;
using ObroMex.Droid.Views.Frags.Charts.Controls;
using ObroMex.Droid.CustomControls.Charts;

namespace ObroMex.Droid.Views.Frags.Charts
{
    /// <summary>
    /// Base chart view for cow charts that also serves as the graph-events host for cow
    /// annotations.
    /// </summary>
    public abstract class BaseCowChartView : BaseChartView,IGraphEvents<CowAnnotationModel>
    {
        /// <summary>
        /// Replaced after every zoom end so that only the newest annotation rebuild can post icons;
        /// it is disposed in OnDestroy.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();
        private object _lock = new object();
        /// <summary>
        /// Zoom factor last seen by ChangeZoom on the date axis, reused as the scale when a zoom
        /// gesture ends.
        /// </summary>
        private float _lastZoom;
        /// <summary>
        /// Upper zoom limit, also used as the divisor that normalizes the scale in InitAnnotations.
        /// </summary>
        private const float _maxZoomLevel = 60;
        /// <summary>
        /// Null means events were never configured, so rebuilds still run; false makes every
        /// scale-based rebuild return early.
        /// </summary>
        private bool? _isEventsEnabled;

        public CowChartViewModel ChartVm => ViewModel as CowChartViewModel;

        /// <summary>
        /// Keeps HasData and SelectedGraph in step with the cow chart view model.
        /// </summary>
        protected override void BindViewModel()
        {
            var bindingSet = this.CreateBindingSet<BaseCowChartView, CowChartViewModel>();
            bindingSet.Bind(this).For(v => v.HasData).To(cvm => cvm.HasData);
            bindingSet.Bind(this).For(v => v.SelectedGraph).To(cvm => cvm.SelectedGraph);
            bindingSet.Apply();
        }

        

        public override SFZoomBehavior AddPanAndZoomBehavior()
        {
            SFZoomBehavior zoom = base.AddPanAndZoomBehavior();

            // A factor of 0.8 at position 0.5 starts the chart showing 80% of the date range,
            // centered.
            Chart.PrimaryAxis.ZoomFactor = 0.8d;
            Chart.PrimaryAxis.ZoomPosition = 0.5d;

            //Events for the annotation
            Chart.ZoomStart += OnStartZoom;
            // Zoom end and reset both rebuild the annotations, because icon positions and
            // coordinate keys depend on the zoom.
            Chart.ZoomEnd += OnEndZoom;
            Chart.ResetZoom += OnResetZoom;
            // ChangeZoom runs during zooming and records the factor that OnEndZoom later uses.
            zoom.ZoomChange = ChangeZoom;
            zoom.MaximumZoomLevel = _maxZoomLevel;

            return zoom;
        }
        
    
        private void OnStartZoom(object sender, SfChart.ZoomStartEventArgs args)
        {
            // Icons are hidden while the gesture is in progress and rebuilt once it ends.
            ChartVm.IsEventsVisible = false;
        }

        private async void OnEndZoom(object sender, SfChart.ZoomEndEventArgs args)
        {
            // Cancels any rebuild still running from an earlier zoom, then swaps in a fresh source
            // whose token the new rebuild uses.
            _cts.Cancel();
            _cts.Dispose();
            _cts = new CancellationTokenSource();
            Chart?.Annotations?.Clear();
            try
            {
                // Cancellation of the superseded rebuild surfaces here as a task exception and is
                // swallowed.
                await InitAnnotations(_lastZoom, _cts.Token);
            }
            catch (TaskCanceledException)
            {
                //Ignored
            }
        }
        private async void OnResetZoom(object sender, SfChart.ResetZoomEventArgs args)
        {
            Chart?.Annotations?.Clear();
            // After a reset the scale returns to the initial 0.8 factor, with no cancellation
            // token.
            await InitAnnotations(0.8f);
        }

        public override NumericalAxis GetVerticalAxis()
        {
            var axis = base.GetVerticalAxis();
            // The vertical range is fixed at 0 to 1000, so annotations at Y1 = 0.2 sit just above
            // the bottom.
            axis.Minimum = 0;
            axis.Maximum = 1000;
            return axis;
        }

        public virtual void ChangeZoom(float Zoom, float Position, ChartAxis axis)
        {
            // Only the date axis is adjusted; zoom changes on other axes are ignored and do not
            // update _lastZoom.
            if (axis is DateTimeAxis horizontal)
            {
                horizontal.AutoIntervalOnZoomingEnabled = true;
                horizontal.ShowMajorGridLines = false;
                // At a zoom of 5, for example, grid lines come back and the interval is set to 7;
                // above 8 the grid lines stay off.
                if (Zoom <= 8)
                {
                    horizontal.ShowMajorGridLines = true;
                    horizontal.Interval = 7;
                }
                else if (Zoom <= 7)
                {
                    horizontal.Interval = 4;
                }
                else if (Zoom <= 6)
                {
                    horizontal.Interval = 2;
                }
                else if (Zoom <= 2)
                {
                    horizontal.Interval = 1;
                }
                _lastZoom = Zoom;
            }
        }
        protected override DateTimeAxis GetHorizontalAxis()
        {
            var axis = base.GetHorizontalAxis();
            // The initial view has a 7-unit interval with grid lines, and auto interval is off
            // until the first zoom change turns it on.
            axis.Interval = 7;
            axis.ShowMajorGridLines = true;
            axis.AutoIntervalOnZoomingEnabled = false;

            return axis;
        }

        /// <summary>
        /// Builds a grey, 40% translucent band between two point lists, converted to high/low data
        /// points by ChartHelper.
        /// </summary>
        public async Task<RangeAreaSeries> CreateRangeAreaSerise(List<PointModel> values1, List<PointModel> values2, SeriesNames seriesName)
        {
            CustomRangeAreaSeries rangeArea = new CustomRangeAreaSeries
            {
                EnableAnimation = true,
                ItemsSource = await ChartHelper.GetSFDataPointAsync(values1, values2, seriesName),
                XBindingPath = nameof(SFDataPoint.Date),
                High = nameof(SFDataPoint.High),
                Low = nameof(SFDataPoint.Low),
                Color = AppThemeUtil.GetAppColor("#9FA1A1"),
                Alpha = 0.4f,
                StrokeWidth = 0
            };
            // The series is added on the chart's UI thread, so the returned series may not be
            // attached yet when the method returns.
            Chart?.Post(() =>
            {
                if (Chart != null && Chart.Series != null)
                {
                    Chart.Series.Add(rangeArea);
                }
            });
            return rangeArea;
        }

        /// <summary>
        /// Gives each wrapper the value-to-pixel converter and the view model's sort used for
        /// annotations.
        /// </summary>
        private void OnWrapperAnnotationSetChartFunction(AnnotationWrapper<CowAnnotationModel> w)
        {
            w.SetChartFunction(ChartFunctionWrapper);
            w.SetAnnotationSort(ChartVm.SortAnnotations);
        }

        public async Task InitAnnotations(List<AnnotationWrapper<CowAnnotationModel>> model, bool? events)
        {
            // Annotations are built only when the list is non-empty and events is explicitly true;
            // any other input disables events for later rebuilds.
            if (model.IsNotNullOrEmpty() && events.HasValue && events.Value)
            {
                _isEventsEnabled = true;
                //Cleaning the last binding
                ClearAnnotations();
                // The wrappers configured here come from the view model, not from the model
                // argument.
                ChartVm.AnnotationWrappers.Value.ForEach(OnWrapperAnnotationSetChartFunction);
                await InitAnnotations(0.8f);
                Zoom.Reset();
            }
            else
            {
                _isEventsEnabled = false;
            }
        }
        /// <summary>
        /// Returns null when the view model or its coordinate map is missing, otherwise the result
        /// of TryAdd for that date key.
        /// </summary>
        public bool? AddAnnotationCoordinate(DateTime date, AnnotationListModel model) 
            => ChartVm?.AnnotationCoordinates.Value?.TryAdd(date, model);

        public async Task InitAnnotations(float scale, CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();

            // Proceeds when _isEventsEnabled is null or true.
            if (_isEventsEnabled.HasValue && !_isEventsEnabled.Value)
            {
                return;
            }

            ClearAnnotations();

            var tasks = new List<Task>();
            // With scale 0.8 and a maximum of 60, normalizedScale = 1 − 0.8/60 ≈ 0.987.
            var normalizedScale = 1 - scale / _maxZoomLevel;
            // The helper's scale is multiplied by 10 and later rounded up to decide how many hours
            // on each side of an event get a coordinate key.
            var calculatedZoomIntervals = EventsHelper.GetScale(scale, normalizedScale) * 10;
            #region Events
            foreach (var wrapper in ChartVm.AnnotationWrappers.Value)
            {
                token.ThrowIfCancellationRequested();
                // Each wrapper computes its annotations off the UI thread; the continuation is
                // skipped if the token is cancelled first.
                var task = Task.Run(() => wrapper.GetAnnotations(scale, token), token)
                    .ContinueWith(result =>
                    {
                        result.Result.ForEach(a =>
                        {
                            if (token.IsCancellationRequested)
                                return;
                            // Alignment is shifted down by one and used as a day offset, so the
                            // surrounding keys move by that many days.
                            var aligment = (int)a.MainAnnotation.Alignment - 1;
                            // The event time, minus its minutes and seconds, becomes the main key;
                            // for example 10:37:20 maps to 10:00:00.
                            AddAnnotationCoordinate(a.MainAnnotation.X.AddMinutes(-a.MainAnnotation.X.Minute).AddSeconds(-a.MainAnnotation.X.Second), a);
                            // If the computed intervals are 2.3, the ceiling of 3 adds keys at 1,
                            // 2 and 3 hours before and after the day-shifted event time.
                            for (int i = 1; i <= Math.Ceiling(calculatedZoomIntervals); i++)
                            {
                                AddAnnotationCoordinate(a.MainAnnotation.X.AddDays(aligment).AddHours(-i).AddMinutes(-a.MainAnnotation.X.Minute).AddSeconds(-a.MainAnnotation.X.Second), a);
                                AddAnnotationCoordinate(a.MainAnnotation.X.AddDays(aligment).AddHours(i).AddMinutes(-a.MainAnnotation.X.Minute).AddSeconds(-a.MainAnnotation.X.Second), a);
                            }

                            // A multiple-event icon is used when more than one annotation shares
                            // this entry.
                            var viewAnnotation = GenerateViewAnnotation((CowAnnotationModel)a.MainAnnotation, a.AnnotationList.Count > 1);
                                                                // GenerateViewAnnotation returns an annotation with
                                                                // no view on failure, and those are skipped.
                                                                if (viewAnnotation.View != null)
                                    Chart?.Post(() =>
                                    {
                                        // The cancellation check is repeated on the UI thread
                                        // because the token may be cancelled after the post was
                                        // queued.
                                        if (!token.IsCancellationRequested)
                                            Chart?.Annotations.Add(viewAnnotation);
                                    });
                        });
                    }, token);
                tasks.Add(task);
            }
            #endregion
            // Finishes when every wrapper task completes or when the token's task completes,
            // whichever happens first.
            await Task.WhenAny(Task.WhenAll(tasks), token.AsTask());
        }

        /// <summary>
        /// Converts an axis value to a screen coordinate on the chosen axis, or returns 0 when
        /// there is no chart.
        /// </summary>
        public float ChartFunctionWrapper(bool isPrimaryAxis, double value) 
            => Chart?.ValueToPoint(isPrimaryAxis ? Chart.PrimaryAxis : Chart.SecondaryAxis, value) ?? 0;

        public void ClearAnnotations()
        {
            Chart?.Annotations?.Clear();
            // Coordinate keys are cleared together with the icons so that lookups match the
            // current annotations.
            ChartVm?.AnnotationCoordinates.Value.Clear();
        }

        /// <param name="isMultipleEventIcon">true = multipleEventIcon</param>
        private ViewAnnotation GenerateViewAnnotation(CowAnnotationModel annotation, bool isMultipleEventIcon,
            CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();

            // Positioned in axis units at the event's local time and near the bottom of the value
            // range.
            ViewAnnotation viewAnnotation = new ViewAnnotation
            {
                CoordinateUnit = ChartCoordinateUnit.Axis,
                X1 = annotation.X.ToLocalTime(),
                VerticalAlignment = ChartAnnotationAlignment.Near,
                Y1 = 0.2
            };
            if (Context == null)
            {
                // Without a context no view can be made, so an empty annotation is returned and
                // the caller ignores it.
                return new ViewAnnotation();
            }
            try
            {
                ImageView image = new ImageView(Context);
                // The icon name depends on the event type and on whether the single or multiple
                // variant is needed.
                Drawable drawable = AppThemeUtil.GetIcon(Context, isMultipleEventIcon
                    ? EventsHelper.GetMultiIconName(annotation.EventNameEnum)
                    : EventsHelper.GetIconName(annotation.EventNameEnum));

                image.SetImageDrawable(drawable);
                // SrcIn tints every opaque pixel of the icon with the given color.
                image.SetColorFilter(AppThemeUtil.GetAppColor("#FF000000"), Android.Graphics.PorterDuff.Mode.SrcIn);
                // The icon size of 65 by 65 is in pixels.
                image.LayoutParameters = new ViewGroup.LayoutParams(65, 65);

                LinearLayout linearLayout = new LinearLayout(Context)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(new LinearLayout.LayoutParams(-1, -1))
                };
                // The model's alignment value is cast directly to the chart enum; the same value
                // also sets the day offset used for the coordinate keys.
                viewAnnotation.HorizontalAlignment = (ChartAnnotationAlignment)annotation.Alignment;
                linearLayout.AddView(image);
                if (isMultipleEventIcon)
                {
                    // Multiple-event icons get a bottom margin of 5.
                    image.SetMargin(null, null, null, 5);
                }
                token.ThrowIfCancellationRequested();
                viewAnnotation.View = linearLayout;
                return viewAnnotation;
            }
            catch (Exception ex)
            {
                // Icon failures are logged with the event type and end in an empty annotation, not
                // an exception.
                LogService.LogInfoAndBreak($"Icon:{annotation.EventNameEnum} {ex.Message}");
            }

            return new ViewAnnotation();
        }


        public override void OnDestroy()
        {
            base.OnDestroy();
            // Disposes the current source; any earlier source was already disposed in OnEndZoom.
            _cts?.Dispose();
        }
    }
}
