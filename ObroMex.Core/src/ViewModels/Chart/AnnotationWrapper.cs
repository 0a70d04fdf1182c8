/*
 * Groups chart annotations into clusters that sit close together on screen, so each cluster can be
 * shown as one list. GetAnnotations runs FilterEvents on a background task. FilterEvents walks the
 * annotations in stored order, maps each X date through the platform chart function, and starts a
 * new child AnnotationWrapper whenever two neighbours are farther apart than the platform
 * threshold. TranslateToViewAnnotations then asks every child for its items through the shared
 * sorting function and wraps each result in an AnnotationListModel. The chart and sorting
 * functions must be set, through the constructor or the setters, before grouping yields anything.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.IProviders;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using MvvmCross;

namespace ObroMex.Core.ViewModels.Chart
{
    public class AnnotationWrapper<T> where T : AnnotationModel, new()
    {
        /// <summary>
        /// Orders one group's items into AnnotationModel results. Child wrappers receive the same
        /// function, and GetAnnotation returns null while it is unset.
        /// </summary>
        private Func<List<T>, CancellationToken, List<AnnotationModel>> _sortingFunc;
        /// <summary>
        /// Maps an OA date to a chart position on Android; FilterEvents always passes true as the
        /// bool argument.
        /// </summary>
        private Func<bool, double, float> _chartFunction;
        /// <summary>
        /// iOS counterpart of the chart function, set only through the double-returning
        /// SetChartFunction overload.
        /// </summary>
        private Func<bool, double, double> _chartFunctionIos;

        private List<T> _viewAnnotations;

        /// <summary>
        /// The lock covers only reading the reference; AddAnnotation and FilterEvents then work on
        /// the returned list directly.
        /// </summary>
        public List<T> ViewAnnotations
        {
            get
            {
                lock (_lock)
                {
                    return _viewAnnotations;
                }
            }
        }

        /// <summary>
        /// Used for child groups; chaining to the parameterless constructor creates the empty list.
        /// </summary>
        public AnnotationWrapper(Func<bool, double, float> chartFunction,
            Func<List<T>, CancellationToken, List<AnnotationModel>> SortingFunc) : this()
        {
            _chartFunction = chartFunction;
            _sortingFunc = SortingFunc;
        }
        /// <summary>
        /// Gap test for iOS positions: with a factor below 1 a gap above 45 splits, otherwise a gap
        /// above 1000 does. For example, factor 0.5 with positions 10 and 60 gives 50 &gt; 45, so
        /// the items split.
        /// </summary>
        private readonly Func<double, double, float, bool> iosPredicate = (i, i1, factor) =>
        {
            return  factor < 1
                ? Math.Abs(i - i1) > 45
                :  Math.Abs(i - i1) > 1000;
                
        };
        /// <summary>
        /// Gap test for Android positions, with the interval as third argument: an interval above 1
        /// splits on gaps above 55, otherwise on gaps above 600. For example, interval 2 with
        /// positions 100 and 170 gives 70 &gt; 55, so the items split.
        /// </summary>
        private readonly Func<float, float, float, bool> androidPredicate = (i, i1, interval) =>
        {
           return interval > 1
                ? Math.Abs(i - i1) > 55
                : Math.Abs(i - i1) > 600;
                
        };
        private readonly object _lock = new object ();

        public AnnotationWrapper()
        {
            _viewAnnotations = new List<T>();
        }

        public void SetAnnotationSort(Func<List<T>, CancellationToken, List<AnnotationModel>> sortFunc)
        {
            _sortingFunc = sortFunc;
        }

        public void SetChartFunction(Func<bool, double, float> chart)
        {
            _chartFunction = chart;
        }

        public void SetChartFunction(Func<bool, double, double> chart)
        {
            _chartFunctionIos = chart;
        }

        /// <summary>
        /// A token already cancelled here is caught below and returned as a cancelled task instead
        /// of an exception thrown to the caller.
        /// </summary>
        public Task<List<AnnotationListModel>> GetAnnotations(float interval, CancellationToken token = default)
        {
            try
            {
                token.ThrowIfCancellationRequested();
                var task = Task.Run<List<AnnotationListModel>>(() =>
                {
                    token.ThrowIfCancellationRequested();

                    // Only neighbours in the list's stored order are compared; the list is not
                    // sorted first.
                    var events = FilterEvents(ViewAnnotations, interval, token);

                    return TranslateToViewAnnotations(events, token);
                }, token);

                return task;
            }
            catch (OperationCanceledException ex)
            {
                return Task.FromCanceled<List<AnnotationListModel>>(token);
            }
        }

        /// <summary>
        /// No ordering or duplicate check happens here, yet group boundaries depend on the order in
        /// which items are added.
        /// </summary>
        public void AddAnnotation(T annotation)
        {
            ViewAnnotations.Add(annotation);
        }

        public List<AnnotationModel> GetAnnotation(CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            // Passes the token to the sorting function; the result is null when no sorting
            // function is set.
            return _sortingFunc?.Invoke(ViewAnnotations, token);
        }

        /// <summary>
        /// GetAnnotation is called without the token, so cancellation is checked only between
        /// groups. Every child was built with a sorting function that FilterEvents checked to be
        /// non-null, so GetAnnotation calls it rather than returning null.
        /// </summary>
        private List<AnnotationListModel> TranslateToViewAnnotations(List<AnnotationWrapper<T>> annotationWrappers,
            CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            List<AnnotationListModel> annotations = new List<AnnotationListModel>();

            annotationWrappers?.ForEach(aw =>
            {
                token.ThrowIfCancellationRequested();

                var annotationModel = new AnnotationListModel
                {
                    AnnotationList = new List<AnnotationModel>(aw.GetAnnotation())
                };

                annotations.Add(annotationModel);
            });
            token.ThrowIfCancellationRequested();
            return annotations;
        }

        /// <summary>
        /// Returns an empty list when the input is empty or the functions needed by the chosen
        /// branch are missing.
        /// </summary>
        private List<AnnotationWrapper<T>> FilterEvents(List<T> annotationCollection,
            float interval, CancellationToken token = default)
        {
            var os = MvvmCross.Mvx.IoCProvider.Resolve<IDeviceInfoProvider>().GetDeviceOperationSystem();
            List<AnnotationWrapper<T>> eventGraphModelsWrappers = new List<AnnotationWrapper<T>>();
            if (annotationCollection.IsNotNullOrEmpty())
            {
                var currentWrapper = 0;
                // Android uses the float chart function. Any other OS, or Android with that
                // function unset, tries the iOS function in the else branch.
                if (os == DeviceOperationSystem.Android && _chartFunction != null && _sortingFunc != null)
                {
                    for (int i = 0; i < annotationCollection.Count; i++)
                    {
                        token.ThrowIfCancellationRequested();

                        // Keeps the group index from before a possible split, so item i still
                        // joins the group it closes and only later items land in the new one.
                        var lastWrapper = currentWrapper;
                        // The last item, and items with a null neighbour, never trigger a split;
                        // they simply join the current group.
                        if ((i + 1) < annotationCollection.Count &&
                            annotationCollection[i]?.X != null &&
                            annotationCollection[i + 1]?.X != null)
                        {
                            var firstEventDays =
                                _chartFunction(true, annotationCollection[i].X.ToOADate());
                            var secondEventDays = _chartFunction(true, annotationCollection[i + 1].X.ToOADate());

                            if (androidPredicate(firstEventDays, secondEventDays, interval))
                            {
                                currentWrapper++;
                                eventGraphModelsWrappers.Add(new AnnotationWrapper<T>(_chartFunction, _sortingFunc));
                            }
                        }

                        // Trace for items a, b, c with a split only between b and c: a goes to
                        // group 0, the split at b appends a wrapper while b still goes to group 0
                        // through lastWrapper, and c goes to group 1.
                        UpdateCurrentAnnotation(eventGraphModelsWrappers, lastWrapper, annotationCollection[i], token);
                    }
                }
                else if(_chartFunctionIos != null && _sortingFunc != null)
                {
                    for (int i = 0; i < annotationCollection.Count; i++)
                    {
                        token.ThrowIfCancellationRequested();

                        var lastWrapper = currentWrapper;
                        if ((i + 1) < annotationCollection.Count &&
                            annotationCollection[i]?.X != null &&
                            annotationCollection[i + 1]?.X != null)
                        {
                            var firstEventDays =
                                _chartFunctionIos(true, annotationCollection[i].X.ToOADate());
                            var secondEventDays = _chartFunctionIos(true, annotationCollection[i + 1].X.ToOADate());

                            if (iosPredicate(firstEventDays, secondEventDays, interval))
                            {
                                currentWrapper++;
                                eventGraphModelsWrappers.Add(new AnnotationWrapper<T>(_chartFunction, _sortingFunc));
                            }
                        }

                        UpdateCurrentAnnotation(eventGraphModelsWrappers, lastWrapper, annotationCollection[i], token);
                    }
                }
                
            }

            // A cancellation during the last UpdateCurrentAnnotation still throws before the
            // groups are returned.
            token.ThrowIfCancellationRequested();
            return eventGraphModelsWrappers;
        }

        /// <summary>
        /// Puts one annotation into the group at the given index, and appends a new wrapper when
        /// the list holds none there.
        /// </summary>
        private void UpdateCurrentAnnotation(List<AnnotationWrapper<T>> annotationWrappers,
            int currentWrapper, T eventGraphModel, CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            AnnotationWrapper<T> aw = null;
            // Contains on the fetched item decides whether that index is filled. On an empty list
            // it is false, so the first item always creates group 0.
            if (annotationWrappers.Contains(annotationWrappers.GetItemInIndex(currentWrapper)))
            {
                aw = annotationWrappers[currentWrapper];
            }
            else
            {
                annotationWrappers.Add(new AnnotationWrapper<T>(_chartFunction, _sortingFunc));
                aw = annotationWrappers[currentWrapper];
            }

            token.ThrowIfCancellationRequested();
            aw?.AddAnnotation(eventGraphModel);
        }
    }
}
