/*
 * Builds the cow card's chart state on top of the shared chart view model. It picks the graph-data
 * endpoint by entity type and filters legend items by graph type. After each data refresh it
 * groups event pins into clusters and derives a flat upper series from the health index.
 * RefreshChartDataExtension runs the base refresh first, reads GraphResult as a cow result,
 * rebuilds AnnotationWrappers through AddEventGraph, aligns pins near the chart edges, then calls
 * BuildHealthUpperSeries. UpDateLegendDateAndTime handles hover: it writes the hovered value into
 * the matching legend item and opens the event list stored in AnnotationCoordinates for that exact
 * timestamp.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Services;
using ObroMex.Core.ViewModels.Chart;

namespace ObroMex.Core.ViewModels.Cards.CowCard
{
    public class CowChartViewModel : BaseChartViewModel
    {
        public const int MaxDays = 60;
        public const int DefaultDays = 15;
        public const int HoursInDay = 24;
        public const int HealthMaximumRightAxis = 60;
        public const int HealthMaximumLeftAxis = 1000;

        private List<ChartLegendItem> _displayLegendItems;

        public CowGraphResultModel CowGraphResult { get; set; }

        private AnnotationListModel _graphEventsViewModel = new AnnotationListModel { AnnotationList = new List<AnnotationModel>() };

        /// <summary>
        /// Coordinates for graph event pins (Date, AnnotationListModel)
        /// </summary>
        public Lazy<ConcurrentDictionary<DateTime, AnnotationListModel>> AnnotationCoordinates { get; }
            = new Lazy<ConcurrentDictionary<DateTime, AnnotationListModel>>(
                () => new ConcurrentDictionary<DateTime, AnnotationListModel>()
            );

        /// <summary>
        /// AddEventGraph clears and refills this shared list on each refresh, and the alignment
        /// pass reads the first annotation of each wrapper.
        /// </summary>
        public Lazy<List<AnnotationWrapper<CowAnnotationModel>>> AnnotationWrappers = new Lazy<List<AnnotationWrapper<CowAnnotationModel>>>();

        public CowChartViewModel(CowCardViewModel cowCardViewModel, Action<string> setLeftTextToolbar)
            : base(cowCardViewModel, setLeftTextToolbar) => DisplayLegendItems = new List<ChartLegendItem>();

        public StandardGraphModel HealthUpper { get; private set; }

        public AnnotationListModel GraphEventsViewModel
        {
            get => _graphEventsViewModel;
            set => SetProperty(ref _graphEventsViewModel, value);
        }

        public List<ChartLegendItem> DisplayLegendItems
        {
            get => _displayLegendItems;
            set => SetProperty(ref _displayLegendItems, value);
        }

        /// <summary>
        /// For health graphs the legend shows one of two subsets: with showBarLegend only the
        /// activity-trend item is hidden, and without it every bar-type item is hidden. Any other
        /// graph type, or no selected graph, shows all items. Each branch assigns a new list, so
        /// the setter always sees a new reference.
        /// </summary>
        public override void SetLegend(bool showBarLegend = false)
        {
            if (SelectedGraph?.GraphType == GraphType.HealthGraph || SelectedGraph?.GraphType == GraphType.FinishingHealthGraph)
            {
                if (showBarLegend)
                {
                    List<ChartLegendItem> activeBarLegendItems = LegendItems.Where(l => l.Setting.SeriesName != SeriesNames.ActivityTrend).ToList();
                    DisplayLegendItems = activeBarLegendItems;
                }
                else
                {
                    List<ChartLegendItem> heatHealthLegendItems = LegendItems.Where(l => l.Setting.SeriesType != SeriesTypes.Bar).ToList();
                    DisplayLegendItems = heatHealthLegendItems;
                }
            }
            else
            {
                DisplayLegendItems = LegendItems.ToList();
            }
        }

        public async override Task RefreshChartDataExtension()
        {
            await base.RefreshChartDataExtension();

            // The cast yields null when the base result is not a cow result, and the
            // null-conditional chain below then falls back to an empty event list.
            CowGraphResult = GraphResult as CowGraphResultModel;

            // To avoid list duplication.
            AnnotationCoordinates?.Value?.Clear();

            List<CowEventGraphModel> cowEventGraphModels = CowGraphResult?.EventsSeries?.Where(e => e.Name != EventsName.noevents)?.ToList() ?? new List<CowEventGraphModel>();

           // The order matters because AddEventGraph compares each event only with its successor
           // to decide where a cluster ends.
           cowEventGraphModels = cowEventGraphModels.OrderBy(o => o.X).ToList();

            if (cowEventGraphModels.Any())
            {
                IsEventsVisible = false;
                if (CurrentChartSetting?.ProtectedSetupModel?.Events?.IsSelected is true)
                {
                    await AddEventGraph(cowEventGraphModels, AnnotationWrappers.Value);
                    // The edges come from the first series. A missing or empty first series gives
                    // no start or end point.
                    PointModel startPoint = CowGraphResult?.Series?.FirstOrDefault()?.Values?.FirstOrDefault();
                    PointModel endPoint = CowGraphResult?.Series?.FirstOrDefault()?.Values?.LastOrDefault();
                    // Clusters starting within three days of the series start get End alignment,
                    // and those within three days of its end get Start. On a series spanning days
                    // 0 to 30, a cluster at day 2 gets End, one at day 28 gets Start and one at
                    // day 15 is left as is. The return makes the start check win when a short
                    // series puts a cluster in both ranges.
                    AnnotationWrappers.Value.ForEach(value =>
                    {
                        if (startPoint != null)
                        {
                            if (value.ViewAnnotations[0].X.IsBetween(startPoint.Date, startPoint.Date.AddDays(3)))
                            {
                                value.ViewAnnotations[0].Alignment = AlignmentType.End;
                                return;
                            }
                        }

                        if (endPoint != null)
                        {
                            if (value.ViewAnnotations[0].X.IsBetween(endPoint.Date.AddDays(-3), endPoint.Date))
                            {
                                value.ViewAnnotations[0].Alignment = AlignmentType.Start;
                            }
                        }
                    });
                }
            }

            BuildHealthUpperSeries();
        }

        /// <summary>
        /// Finds the first young-stock or finishing health index series and builds HealthUpper with
        /// the same X positions, each with Y fixed at 1001. With no such series it returns early
        /// and HealthUpper keeps its previous value.
        /// </summary>
        private void BuildHealthUpperSeries()
        {
            var healthSerie = GraphResult.Series.FirstOrDefault(s => s.SeriesName == SeriesNames.YoungStockHealthIndex
                                                                        || s.SeriesName == SeriesNames.FinishingHealthIndex);

            if (healthSerie == null)
            {
                return;
            }

            HealthUpper = new StandardGraphModel()
            {
                SeriesName = healthSerie.SeriesName,
                Values = new List<PointModel>()
            };

            foreach (PointModel point in healthSerie.Values)
            {
                var cloned = new PointModel
                {
                    X = point.X
                };

                // This writes into the source series itself, so its missing values take the same
                // fixed value.
                if (point.Y == null)
                {
                    point.Y = 1001;
                }

                cloned.Y = 1001;
                HealthUpper.Values.Add(cloned);
            }
        }

        /// <summary>
        /// Finishing entities use the finishing endpoint and all others use the breeding one.
        /// </summary>
        public async override Task<WebResult<GraphResultModel>> GetGraphResult(int cowId, int graphId, string series = null, string events = null, string days = null)
        {
            WebResult<CowGraphResultModel> result = null;

            if (_parentCard.IsFinishingEntity)
            {
                result = await AppServices.DataService.GetCowGraphDataFinishing(cowId, graphId, series, events, days);
            }
            else
            {
                result = await AppServices.DataService.GetCowGraphDataBreeding(cowId, graphId, series, events, days);
            }

            // Only HasError and Data are carried over to the base result type.
            return new WebResult<GraphResultModel>
            {
                HasError = result.HasError,
                Data = result.Data
            };
        }

        private ChartLegendItem First => LegendItems.FirstOrDefault();

        public override void UpDateLegendDateAndTime(string val, DateTime date, SeriesNames seriesName, bool isWarning)
        {
            // The label uses an abbreviated month, the day, and a 24-hour time with no leading
            // zero on the hour.
            CategoryValue = AppServices.DateTimeProvider.GetDateTimeFormatted(date, "MMM d, H:mm");

            ChartLegendItem series = LegendItems.FirstOrDefault(l => l.Setting.SeriesName == seriesName);

            // The lookup needs the exact DateTime key. A hover time with no stored key finds
            // nothing and leaves the current event list unchanged.
            if (AnnotationCoordinates.Value.TryGetValue(date, out AnnotationListModel matchedDateAnnotations))
            {
                GraphEventsViewModel = matchedDateAnnotations;
                IsEventsVisible = true;
            }

            if (series != null && !series.IsEmpty)
            {
                // A value containing "nan" in any letter case, such as "NaN", is shown as blank.
                series.Value = val.ToLower().Contains("nan") ? string.Empty : val;
                series.SetWarningColor(isWarning);
            }
        }

        /// <summary>
        /// Keeps at most four annotations, those with the lowest EventNameEnum values. With six
        /// annotations, the two with the highest values are dropped. Every element must be a
        /// CowAnnotationModel, or the cast fails when the list is built.
        /// </summary>
        public List<AnnotationModel> SortAnnotations<T>(List<T> annotations, CancellationToken token = default)
            where T : AnnotationModel
        {
            token.ThrowIfCancellationRequested();

            var cowAnnotations = annotations.Cast<CowAnnotationModel>();

            token.ThrowIfCancellationRequested();

            // Cast and OrderBy are deferred, so ToList does the real work here, between the last
            // two cancellation checks.
            var list = cowAnnotations.OrderBy(p => p.EventNameEnum).Take(4).ToList();

            token.ThrowIfCancellationRequested();

            return new List<AnnotationModel>(list);
        }

        /// <summary>
        /// Splits the sorted events into clusters. A new wrapper starts after any event whose
        /// successor is more than three whole days later, so events on days 1, 2 and 7 give the two
        /// wrappers {1, 2} and {7}. The clear runs before the background task fills the list, so
        /// callers must await the task before reading the wrappers.
        /// </summary>
        public static Task AddEventGraph(List<CowEventGraphModel> graphModel, List<AnnotationWrapper<CowAnnotationModel>> annotationWrappers)
        {
            annotationWrappers.Clear();

            return Task.Run(() =>
            {
                if (graphModel.IsNotNullOrEmpty())
                {
                    var currentWrapper = 0;

                    for (var i = 0; i < graphModel.Count; i++)
                    {
                        // The current event goes into the cluster counted before this step, and
                        // any wrapper added below is for the next event.
                        var prevWrapper = currentWrapper;

                        if (i + 1 < graphModel.Count)
                        {
                            if ((graphModel[i + 1].X - graphModel[i].X).Days > 3)
                            {
                                currentWrapper++;
                                annotationWrappers.Add(new AnnotationWrapper<CowAnnotationModel>());
                            }
                        }

                        UpdateCurrentAnnotation(annotationWrappers, prevWrapper, graphModel[i]);
                    }
                }
            });
        }

        /// <summary>
        /// Appends the event to the wrapper at the given index, adding a wrapper when the list has
        /// no entry there.
        /// </summary>
        private static void UpdateCurrentAnnotation(List<AnnotationWrapper<CowAnnotationModel>> annotationWrappers,
                                                    int currentWrapper,
                                                    CowEventGraphModel eventGraphModel)
        {
            AnnotationWrapper<CowAnnotationModel> wrapper;

            if (annotationWrappers.Contains(annotationWrappers.GetItemInIndex(currentWrapper)))
            {
                wrapper = annotationWrappers[currentWrapper];
            }
            else
            {
                annotationWrappers.Add(new AnnotationWrapper<CowAnnotationModel>());
                wrapper = annotationWrappers[currentWrapper];
            }

            var annotation = new CowAnnotationModel(eventGraphModel.Name, eventGraphModel.X.ToLocalTime());

            wrapper?.AddAnnotation(annotation);
        }
    }
}
