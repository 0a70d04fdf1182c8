/*
 * Abstract chart fragment that draws event icons as view annotations on a Syncfusion chart and
 * rebuilds them whenever the zoom changes. The list overload of InitAnnotations turns events on or
 * off, picks a day- or hour-resolution builder from ChartVm.IsConsistency, wires each annotation
 * wrapper with the coordinate converter and sort, then calls the scale overload. That overload
 * runs each wrapper's GetAnnotations on the thread pool, and its continuations feed every result
 * to the chosen builder. The builder records date keys in the view model's coordinate dictionary
 * and posts an icon onto the chart. Zoom callbacks store the latest scale, cancel any running
 * rebuild through _cts and restart it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Com.Syncfusion.Charts;
using static Com.Syncfusion.Charts.SfChart;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.ViewModels.Cards.GroupCard;
using ObroMex.Core.ViewModels.Chart;
using ObroMex.Droid.CustomControls.Charts;
using ObroMex.Droid.Utiles;
using ObroMex.Droid.Views.Frags.Charts.Controls;
using MvvmCross.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.Charts
{
    public abstract class BaseGroupChartView : BaseChartView, IGraphEvents<GroupAnnotationModel>
    {
        /// <summary>
        /// Replaced on every zoom end so the previous rebuild can be cancelled; disposed in
        /// OnDestroy.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Latest scale from ChangeZoom, read by OnZoomEnded as the scale for the rebuild.
        /// </summary>
        private volatile float _lastZoom;
        /// <summary>
        /// Builder chosen in InitAnnotations; it is only invoked while _isEventsEnabled is true,
        /// which is set at the same point.
        /// </summary>
        private Action<AnnotationListModel, double> _annotationBuildFunction;
        /// <summary>
        /// Null means InitAnnotations has not run yet; every check treats null the same as false.
        /// </summary>
        private bool? _isEventsEnabled;

        #region Properties

        /// <summary>
        /// Null when the bound view model is not a GroupChartViewModel.
        /// </summary>
        public GroupChartViewModel ChartVm => ViewModel as GroupChartViewModel;
        protected abstract int MaxDays { get; }
        protected abstract int MinDays { get; }
        #endregion

        /// <summary>
        /// Adds a translucent grey band whose high edge comes from Data and whose low edge comes
        /// from Low, with no outline.
        /// </summary>
        public async Task CreateRangeAreaSerise(List<PointModel> values1, List<PointModel> values2, SeriesNames seriesName)
        {
            var rangeArea = new CustomRangeAreaSeries
            {
                EnableAnimation = true,
                ItemsSource = await ChartHelper.GetSFDataPointAsync(values1, values2, seriesName),
                XBindingPath = "Date",
                High = "Data",
                Low = "Low",
                Color = AppThemeUtil.GetAppColor("#9FA1A1"),
                Alpha = 0.4f,
                StrokeWidth = 0.0f
            };

            Chart.Series.Add(rangeArea);
        }

        public override SFZoomBehavior AddPanAndZoomBehavior()
        {
            var zoom = base.AddPanAndZoomBehavior();

            Chart.ZoomStart += OnZoomStarted;
            Chart.ZoomEnd += OnZoomEnded;
            Chart.ResetZoom += OnResetZoom;

            zoom.ZoomChange = ChangeZoom;
            // Integer division truncates, so MaxDays 30 and MinDays 7 would give a maximum zoom
            // level of 4.
            zoom.MaximumZoomLevel = MaxDays / MinDays;

            return zoom;
        }

        public virtual void ChangeZoom(float newScale, float oldScale, ChartAxis axe)
        {
            _lastZoom = newScale;
        }


        public void ClearAnnotations()
        {
            Chart?.Annotations?.Clear();
            // Clears the date-to-annotation lookup as well, so stale keys never outlive their
            // icons.
            ChartVm?.AnnotationCoordinates.Value.Clear();
        }

        public float ChartFunctionWrapper(bool isPrimaryAxis, double value)
        {
            // Converts an axis value to a screen coordinate, or returns 0 when the chart is gone.
            return Chart?.ValueToPoint(isPrimaryAxis ? Chart.PrimaryAxis : Chart.SecondaryAxis, value) ?? 0.0f;
        }


        public async Task InitAnnotations(List<AnnotationWrapper<GroupAnnotationModel>> model, bool? events)
        {
            if (events != null && events.Value)
            {
                _isEventsEnabled = true;
                ClearAnnotations();
                
                if (ChartVm.IsConsistency)
                {
                    _annotationBuildFunction = AddAnnotationsByDayResolution;
                }
                else
                {
                    _annotationBuildFunction = AddAnnotationsByHourResolution;
                }

                // The wrappers come from the view model, not from the parameter, and each one is
                // given the converter and sort before any annotations are requested.
                ChartVm.AnnotationWrappers.Value.ForEach(w =>
                {
                    w.SetChartFunction(ChartFunctionWrapper);
                    w.SetAnnotationSort(ChartVm.SortAnnotations<GroupAnnotationModel>);
                });
                // The first build uses scale 1, which is the unzoomed level.
                await InitAnnotations(1f);
            }
            else
            {
                _isEventsEnabled = false;
            }
        }

        public bool? AddAnnotationCoordinate(DateTime date, AnnotationListModel model)
        {
            // TryAdd keeps the first model for a date and returns false for a duplicate; the
            // result is null if the view model or dictionary is null.
            return ChartVm?.AnnotationCoordinates.Value?.TryAdd(date, model); 
        }

        public async Task InitAnnotations(float scale, CancellationToken token = default)
        {
            if (_isEventsEnabled != null && _isEventsEnabled.Value)
            {
                // The OperationCanceledException thrown here is swallowed by OnZoomEnded when a
                // newer zoom supersedes this rebuild.
                token.ThrowIfCancellationRequested();
                ClearAnnotations();

                var tasksList = new List<Task>();

                // The ratio is integer-divided first, then the float divide follows; scale 1 with
                // a ratio of 4 gives 0.75.
                float minScale = 1.0f - scale / (MaxDays / MinDays);
                // The result also bounds the loop in AddAnnotationsByHourResolution, so it sets
                // how many neighbouring points each event claims.
                double calculatedZoomIntervals = EventsHelper.GetScale(scale, minScale) * 10d;

                foreach (var wrapper in ChartVm.AnnotationWrappers.Value)
                {
                    token.ThrowIfCancellationRequested();
                    // Each wrapper is processed in parallel; the continuation is skipped entirely
                    // if the token is cancelled before it starts.
                    var t = Task.Run(() => wrapper.GetAnnotations(scale, token), token)
                        .ContinueWith(result =>
                        {
                            result.Result.ToList().ForEach(a =>
                            {
                                if (!token.IsCancellationRequested)
                                    _annotationBuildFunction.Invoke(a, calculatedZoomIntervals);
                            });
                        }, token);

                    tasksList.Add(t);
                }
                
                // Returns once every wrapper has been processed or the token is cancelled,
                // whichever comes first; a cancelled rebuild does not wait for its Task.Run work,
                // which stops adding icons once it sees the cancellation.
                await Task.WhenAny(Task.WhenAll(tasksList), token.AsTask());
            }
            else
            {
                await Task.CompletedTask;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _cts?.Dispose();
        }

        #region Private methods
        protected override void BindViewModel()
        {
            var set = this.CreateBindingSet<BaseGroupChartView, GroupChartViewModel>();
            set.Bind(this)
                .For(v => v.HasData)
                .To(cvm => cvm.HasData);
            set.Bind(this)
                .For(v => v.SelectedGraph)
                .To(cvm => cvm.SelectedGraph);
            set.Apply();
        }


        private void AddAnnotationsByDayResolution(AnnotationListModel a, double scale)
        {
            var ann = a.MainAnnotation;

            // Truncating to midnight makes every event of one day share a key, so 14:37:12 becomes
            // 00:00:00.
            ann.X = new DateTime(ann.X.Year, ann.X.Month, ann.X.Day, 0, 0, 0);

            AddAnnotationCoordinate(ann.X, a);
            AddAnnotationsToChart((GroupAnnotationModel)ann, a.AnnotationList.Count > 1);
        }

        private void AddAnnotationsByHourResolution(AnnotationListModel a, double calculatedZoomIntervals)
        {
            var ann = a.MainAnnotation;

            var tempDate = ann.X;
            tempDate = tempDate.AddMinutes(-a.MainAnnotation.X.Minute);


            // Minutes and seconds are removed, so 14:37:12 is registered under 14:00:00.
            AddAnnotationCoordinate(tempDate.AddSeconds(-a.MainAnnotation.X.Second), a);

            var t = a.MainAnnotation.X;
            int closest = EventsHelper.MinuteCalculation(t.Minute);

            // minEvent is the hour plus the minute returned by MinuteCalculation, with the seconds
            // removed.
            tempDate = t.AddMinutes(-t.Minute + closest);
            DateTime minEvent = tempDate.AddSeconds(-t.Second);

            //Add to dictionary x number of points before and after event occurrence.
            for (var j = 1; j <= calculatedZoomIntervals; j++)
            {
                // With factor 5, two intervals and minEvent 14:30, keys 14:20, 14:25, 14:35 and
                // 14:40 all map to this event; any keys already taken keep their earlier event.
                AddAnnotationCoordinate(minEvent.AddMinutes(-j * ChartVm.EventMultiplicationFactor), a);
                AddAnnotationCoordinate(minEvent.AddMinutes(+j * ChartVm.EventMultiplicationFactor), a);
            }

            // Events grouped with others get the multi-event icon.
            AddAnnotationsToChart((GroupAnnotationModel)a.MainAnnotation, a.AnnotationList.Count > 1);
        }


        private void AddAnnotationsToChart(GroupAnnotationModel annotation, bool isMultiEvent)
        {
            // Missing context or a failure produces a ViewAnnotation without a View, and such
            // results are dropped here.
            var viewAnnotation = GenerateViewAnnotation(annotation, isMultiEvent);
            if (viewAnnotation.View != null)
            {
                // Builders run in task continuations, so the add is queued through View.Post
                // rather than done directly.
                Chart?.Post(() =>
                {
                    Chart?.Annotations.Add(viewAnnotation);
                });
            }
        }

        private ViewAnnotation GenerateViewAnnotation(GroupAnnotationModel annotation, bool isMultipleEventIcon, CancellationToken token = default )
        {
            token.ThrowIfCancellationRequested();
            // Anchored in axis units at the event's X value, near the bottom of the value range.
            var viewAnnotation = new ViewAnnotation
            {
                CoordinateUnit = ChartCoordinateUnit.Axis,
                X1 = annotation.X,
                Y1 = 0.2,
                VerticalAlignment = ChartAnnotationAlignment.Start
            };

            if (Context == null)
                return new ViewAnnotation();

            try
            {
                var icon = new ImageView(Context);
                Drawable image = AppThemeUtil.GetIcon(Context, isMultipleEventIcon
                    ? EventsHelper.GetMultiGroupRoutineEventIconName(annotation.EventNameEnum)
                    : EventsHelper.GetGroupRoutineEventIconName(annotation.EventNameEnum));
                icon.SetImageDrawable(image);
                // Layout sizes here are raw pixels.
                icon.LayoutParameters = new ViewGroup.LayoutParams(65, 65);

                LinearLayout layout = new LinearLayout(Context)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(new LinearLayout.LayoutParams(-1, -1))
                };

                // SrcIn recolours every opaque pixel of the icon to the theme colour.
                icon.SetColorFilter(AppThemeUtil.GetAppColor("#003040"), PorterDuff.Mode.SrcIn);
                viewAnnotation.HorizontalAlignment = (ChartAnnotationAlignment)annotation.Alignment;
                layout.AddView(icon);

                // Multi-event icons get a 5 value passed as the last SetMargin argument.
                if (isMultipleEventIcon)
                    icon.SetMargin(null, null, null, 5);

                token.ThrowIfCancellationRequested();
                viewAnnotation.View = layout;

                return viewAnnotation;
            }
            catch (Exception ex)
            {
                // The failure is only logged; the method then returns an empty annotation that
                // AddAnnotationsToChart skips.
                LogService.LogInfoAndBreak($"Icon:{annotation.EventNameEnum} {ex.Message}");
            }

            return new ViewAnnotation();
        }


        #endregion

        #region Events

        private void OnZoomStarted(object sender, ZoomStartEventArgs args)
        {
            if (_isEventsEnabled == null || !_isEventsEnabled.Value)
                return;

            // Icons are hidden while a zoom gesture is in progress.
            ChartVm.IsEventsVisible = false;
        }

        private async void OnZoomEnded(object sender, ZoomEndEventArgs args)
        {
            try
            {
                // Cancelling first stops the old rebuild's continuations from adding icons for an
                // outdated scale.
                _cts.Cancel();
                _cts.Dispose();
                _cts = new CancellationTokenSource();
                this.Chart?.Annotations?.Clear();
                await InitAnnotations(_lastZoom, _cts.Token);
            }
            catch (OperationCanceledException)
            {
            }
        }

        private async void OnResetZoom(object sender, ResetZoomEventArgs args)
        {

            Chart?.Annotations?.Clear();
            // A reset rebuilds at a fixed scale of 0.8 with no token, so it cannot be cancelled by
            // a later zoom.
            await InitAnnotations(0.8f);
        }


        #endregion
    }
}
