/*
 * Drives a group card's chart: it fetches group graph data from the finishing or breeding
 * endpoint, then configures the view for the selected graph type and groups the chart's event
 * markers into annotation wrappers. RefreshChartDataExtension is the central path: it stores the
 * typed result, picks the gap rule used for grouping, fills the consistency baseline when needed,
 * and rebuilds the annotations last. Legend updates then show the annotation list stored under the
 * touched date. Changing the health-and-DIM checkbox closes the filter view and triggers a full
 * data refresh.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels.Chart;

namespace ObroMex.Core.ViewModels.Cards.GroupCard
{
    public class GroupChartViewModel : BaseChartViewModel
    {
        /// <summary>
        /// Decides whether the gap between two adjacent events starts a new annotation group; it is
        /// assigned in RefreshChartDataExtension and must be set before AddEventGraph runs.
        /// </summary>
        private Func<DateTime, DateTime, bool> _generalPredicate;
        private GroupCardViewModel _parentGroupCard;
        private bool _showFilterView;
        private bool _addHealthAndDimChecked;

        public int EventMultiplicationFactor { get; set; }

        public GroupCardViewModel ParentGroupCard
        {
            get => _parentGroupCard;
            set => SetProperty(ref _parentGroupCard, value);
        }

        public bool ShowFilterView
        {
            get => _showFilterView;
            set => SetProperty(ref _showFilterView, value);
        }

        public bool AddHealthAndDimChecked
        {
            get => _addHealthAndDimChecked;
            set
            {
                // The refresh below runs on every assignment, even when SetProperty finds the
                // value unchanged.
                SetProperty(ref _addHealthAndDimChecked, value);
                OnHealthAndDimFilterChanged().SafeFireAndForget(true);
            }
        }

        public StandardGraphModel ConsistencyLastDaysSeries { get; private set; }
        public GroupGraphResultModel CowGraphResult { get; set; }

        public bool IsConsistency { get; set; } = false;

        /// <summary>
        /// A gap of more than 5 days separates groups, so events on day 1 and day 7 fall into
        /// different wrappers while day 1 and day 6 share one.
        /// </summary>
        private readonly Func<DateTime, DateTime, bool> _dayResolutionPredicate = (d1, d2) => (d1 - d2).TotalDays > 5d;
        private readonly Func<DateTime, DateTime, bool> _hourResolutionPredicate = (d1, d2) => (d1 - d2).TotalHours > 5d;

        public GroupChartViewModel(GroupCardViewModel parentCard, Action<string> setLeftTextToolbar) : base(parentCard, setLeftTextToolbar)
        {
            _parentGroupCard = parentCard;
        }

        /// <summary>
        /// Closes the filter panel before the base class switches graphs, so it does not stay open
        /// over a different chart.
        /// </summary>
        public override Task SetChartType(ChartTypeItem graphType)
        {
            ShowFilterView = false;
            return base.SetChartType(graphType);
        }

        public override async Task<WebResult<GraphResultModel>> GetGraphResult(int cowId, int graphId, string series = null, string events = null, string days = null)
        {
            WebResult<GroupGraphResultModel> webResult;

            // True only for the breeding consistency graph while the checkbox is unchecked; every
            // other graph type sends false.
            var addHealthAndDim = SelectedGraph.GraphType == GraphType.GroupConsistencyGraph && !AddHealthAndDimChecked;
            if (_parentCard.IsFinishingEntity)
                webResult = await AppServices.DataService
                    .GetGroupGraphDataFinishing(cowId, graphId, series, events, addHealthAndDim);
            else
                webResult = await AppServices.DataService
                    .GetGroupGraphDataBreeding(cowId, graphId, series, events, addHealthAndDim);


            // Only HasError and Data are carried over into the base-typed result.
            return new WebResult<GraphResultModel>
            {
                HasError = webResult.HasError,
                Data = webResult.Data

            };
        }

        private AnnotationListModel _graphEventsViewModel = new AnnotationListModel() { AnnotationList = new List<AnnotationModel>() };
        public AnnotationListModel GraphEventsViewModel
        {
            get => _graphEventsViewModel;
            set => SetProperty(ref _graphEventsViewModel, value);
        }

        public Lazy<ConcurrentDictionary<DateTime, AnnotationListModel>> AnnotationCoordinates { get; } =
            new Lazy<ConcurrentDictionary<DateTime, AnnotationListModel>>(() => new ConcurrentDictionary<DateTime, AnnotationListModel>());

        public Lazy<List<AnnotationWrapper<GroupAnnotationModel>>> AnnotationWrappers =
            new Lazy<List<AnnotationWrapper<GroupAnnotationModel>>>();

        public override async Task RefreshChartDataExtension()
        {
            // Captured before the base refresh; the annotation step at the end of this method
            // reads the events from this cast result.
            CowGraphResult = GraphResult as GroupGraphResultModel;

            await base.RefreshChartDataExtension();
            _parentGroupCard.HideFilterView();

            switch (SelectedGraph.GraphType)
            {
                case GraphType.GroupDailyHeatStressGraph:
                case GraphType.FinishingGroupDailyHeatStressGraph:
                    IsConsistency = true;
                    _generalPredicate = _dayResolutionPredicate;
                    break;
                case GraphType.GroupConsistencyGraph:
                case GraphType.FinishingGroupConsistencyGraph:
                    ConsistencyInfo.SetInfo(GraphResult.ConsistencySeverity, GraphResult.LastDaysAverage,
                        GraphResult.LastDaysConsistency);
                    ConsistencyLastDaysSeries = new StandardGraphModel { Values = new List<PointModel>(), SeriesName = SeriesNames.X };
                    // Runs for i = 7 down to 0, so the flat line holds 8 points, each at the
                    // last-days average.
                    for (int i = 7; i >= 0; i--)
                    {
                        ConsistencyLastDaysSeries.Values.Add(new PointModel { Y = GraphResult.LastDaysAverage });
                    }
                    IsConsistency = true;
                    _generalPredicate = _dayResolutionPredicate;
                    break;
                default:

                    // Only this branch sets the factor; the consistency branches keep whatever
                    // value it already had.
                    EventMultiplicationFactor = 5;

                    ConsistencyInfo.ConsistencySeverity = null;
                    IsConsistency = false;
                    
                    _generalPredicate =_hourResolutionPredicate;
                    break;
            }

            // Only the breeding consistency graph reopens the filter view; the finishing variant
            // leaves it hidden after the call above.
            if (SelectedGraph.GraphType == GraphType.GroupConsistencyGraph)
                _parentGroupCard.ShowFilterView();

            // Must come after the switch, because event grouping uses the predicate chosen there.
            await InitializeAnnotationsIfExist();
        }

        public List<AnnotationModel> SortAnnotations<T>(List<T> annotations, CancellationToken token = default) where T : AnnotationModel
        {
            token.ThrowIfCancellationRequested();
            // LINQ Cast throws during enumeration if any element is not a GroupAnnotationModel.
            var sortedAnnotations = annotations.Cast<GroupAnnotationModel>();
            token.ThrowIfCancellationRequested();

            // Keeps at most 4 annotations, ordered by event enum value, so lower enum values win
            // when a date has more than four.
            var annotationsToShow = sortedAnnotations.OrderBy(p => p.EventNameEnum).Take(4).ToList();

            token.ThrowIfCancellationRequested();

            return new List<AnnotationModel>(annotationsToShow);
        }

        public override void UpDateLegendDateAndTime(string val, DateTime date, SeriesNames seriesName, bool isWarning)
        {
            base.UpDateLegendDateAndTime(val, date, seriesName, isWarning);
            ShowAnnotations(date);
        }
        
        public override void UpdateLegendConsistency(string val, DateTime date, SeriesNames seriesName, bool isWarning)
        {
            base.UpdateLegendConsistency(val, date, seriesName, isWarning);
            ShowAnnotations(date);
        }

        public void OnShowSortFilterMode()
        {
            ShowFilterView = !ShowFilterView;
        }

        /// <summary>
        /// Needs an exact DateTime key match. When no key matches, the previous event list and its
        /// visibility stay as they were.
        /// </summary>
        private void ShowAnnotations(DateTime date)
        {
            if (AnnotationCoordinates.Value.Keys.Contains(date))
            {
                GraphEventsViewModel = AnnotationCoordinates.Value[date];
                IsEventsVisible = true;
            }
        }

        private async Task InitializeAnnotationsIfExist()
        {
            // Both collections are cleared on every refresh so wrappers from the previous graph do
            // not mix with the new ones.
            AnnotationCoordinates?.Value?.Clear();
            AnnotationWrappers.Value.Clear();

            if (CowGraphResult?.EventsSeries?.Count > 0)
            {
                IsEventsVisible = false;
                // Sorting by X is required, because grouping only compares each event with its
                // immediate successor.
                CowGraphResult.EventsSeries = CowGraphResult.EventsSeries.OrderBy(i => i.X).ToList();
                await AddEventGraph(CowGraphResult.EventsSeries, AnnotationWrappers.Value);
            }
        }

        #region Drawing methods
        /// <summary>
        /// Runs the grouping on a background task. Each event goes into the wrapper that was
        /// current when it was reached; a gap larger than the predicate allows moves later events
        /// to a new wrapper. Example with the day rule and events on days 1, 2 and 9: day 1 and day
        /// 2 go to wrapper 0, the 7-day gap after day 2 opens wrapper 1, and day 9 goes there.
        /// </summary>
        public Task AddEventGraph(List<GroupEventGraphModel> graphModel, List<AnnotationWrapper<GroupAnnotationModel>> annotationWrappers)
        {
            return Task.Run(() =>
            {
                if (graphModel.IsNotNullOrEmpty())
                {
                    int currentWrapper = 0;
                    for (int i = 0; i < graphModel.Count; i++)
                    {
                        // Snapshot taken before the possible increment, so the event before a gap
                        // still lands in the earlier group.
                        var current = currentWrapper;
                        if (i + 1 < graphModel.Count && _generalPredicate.Invoke(graphModel[i + 1].X, graphModel[i].X))
                        {
                            currentWrapper++;
                            annotationWrappers.Add(new AnnotationWrapper<GroupAnnotationModel>());
                        }

                        UpdateCurrentAnnotation(annotationWrappers, current, graphModel[i]);
                    }
                }
            });
        }

        private void UpdateCurrentAnnotation(
            List<AnnotationWrapper<GroupAnnotationModel>> annotationWrappers, int currentWrapper,
            GroupEventGraphModel eventGraphModel)
        {
            AnnotationWrapper<GroupAnnotationModel> wrapper;
            // Reuses the wrapper at this index when the list contains it; otherwise appends a new
            // wrapper and indexes it.
            if (annotationWrappers.Contains(annotationWrappers.GetItemInIndex(currentWrapper, true)))
            {
                wrapper = annotationWrappers[currentWrapper];
            }
            else
            {
                annotationWrappers.Add(new AnnotationWrapper<GroupAnnotationModel>());
                wrapper = annotationWrappers[currentWrapper];
            }

            // Only Note events carry their tooltip text into the annotation.
            var annotation = eventGraphModel.Name == GroupRoutineEventType.Note
                ? new GroupAnnotationModel(eventGraphModel.Name, eventGraphModel.X, eventGraphModel.Tooltip)
                : new GroupAnnotationModel(eventGraphModel.Name, eventGraphModel.X);

            wrapper?.AddAnnotation(annotation);
        }
        #endregion Drawing methods
        private async Task OnHealthAndDimFilterChanged()
        {
            // Closes the panel before reloading, so the refreshed chart is shown without the
            // filter overlay.
            ShowFilterView = false;
            await RefreshChartData(true);
        }
    }
}
