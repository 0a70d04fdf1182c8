/*
 * Groups the report's animals by reason for the reason tab. InitializeData clears the old list,
 * then on the thread pool walks each animal's report reasons followed by its non-report reasons.
 * It creates one category per distinct name, in order of first appearance, and adds the animal,
 * coloured by LED state, to each category it matches. The result replaces LedReportItemsByReason
 * in one assignment.
 */
namespace ObroMex.Core.ViewModels.LedLightning.Reports
{
    using Helpers;
    using Models.LedLightning;
    using Models.LedLightning.Wrappers;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    public class LedReasonReportViewModel : LedReportBaseViewModel
    {
        #region private memebers
        /// <summary>
        /// Maps a reason name to its category index. Report titles and non-report names share this
        /// map, so equal names of both kinds merge into one category, which keeps the icon of
        /// whichever kind appeared first.
        /// </summary>
        private SortedDictionary<string, int> _set;
        private ObservableCollection<LedItemCategoryWrapper> _ledReportItemsByReason;
        #endregion
        #region Public Properties
        public ObservableCollection<LedItemCategoryWrapper> LedReportItemsByReason
        {
            get => _ledReportItemsByReason;
            set => SetProperty(ref _ledReportItemsByReason, value);
        }
        #endregion
        #region ctor
        public LedReasonReportViewModel(Func<Task> refreshAction,
                                        List<LedReportItem> itemSource,
                                        Action<LedReportItem> selectItemAction) : base(refreshAction, itemSource)
        {
            SelectItemAction = selectItemAction;
        }
        #endregion
        #region Public Methods
        public override Task InitializeData()
        {
            ClearStaleData();
            return Task.Run(() =>
            {
                // An empty ItemSource leaves the empty list set by ClearStaleData.
                if (ItemSource.Any())
                {
                    var tmpList = new List<LedItemCategoryWrapper>();
                    if (_set == null)
                    {
                        _set = new SortedDictionary<string, int>();
                    }
                    AppServices.AnalyticBizModelProvider.TrackEvent("led_lightning", "turning_off_led", "by_reason");
                    var iterator = 0;
                    foreach (var reportItem in ItemSource)
                    {
                        // An animal with no reasons of either kind appears in no category.
                        if (reportItem.ReportReasons != null)
                        {
                            foreach (var reportReason in reportItem.ReportReasons)
                            {
                                if (!_set.ContainsKey(reportReason.Title))
                                {
                                    _set.Add(reportReason.Title, iterator++);
                                    // Report categories take their icon from the reason's report
                                    // category.
                                    tmpList.Add(new LedItemCategoryWrapper(TurnLedOffAction)
                                    {
                                        Title = reportReason.Title,
                                        LeftIcon = ReportHelper.GetIconByReportCategory(reportReason.ReportCategory)
                                    });
                                }

                                // Example: animal 1 with titles X and Y, plus animal 2 with Y,
                                // gives [X: 1] and [Y: 1, 2]. An animal is added once per matching
                                // reason, so it can sit in several categories.
                                tmpList[_set[reportReason.Title]]?.AddNewItem(new LedReportItemWrapper<LedReportItem>(OnSelectItem, reportItem, EntityColor(reportItem.IsLedOn), TextColor(reportItem.IsLedOn)));
                            }
                        }

                        if (reportItem.NonReportReasons != null)
                        {
                            // Null or empty names are skipped, so they never form a category.
                            foreach (var nonReportReason in reportItem.NonReportReasons.Where(r => !string.IsNullOrEmpty(r.ReasonName)))
                            {
                                if (!_set.ContainsKey(nonReportReason.ReasonName))
                                {
                                    _set.Add(nonReportReason.ReasonName, iterator++);
                                    // Non-report categories always use the cow icon.
                                    tmpList.Add(new LedItemCategoryWrapper(TurnLedOffAction)
                                    {
                                        Title = nonReportReason.ReasonName,
                                        LeftIcon = "cow",
                                    });
                                }

                                tmpList[_set[nonReportReason.ReasonName]]?.AddNewItem(new LedReportItemWrapper<LedReportItem>(OnSelectItem, reportItem, EntityColor(reportItem.IsLedOn), TextColor(reportItem.IsLedOn)));

                            }
                        }
                    }

                    LedReportItemsByReason = new ObservableCollection<LedItemCategoryWrapper>(tmpList);
                    // Reset so the next call starts from an empty map.
                    _set = null;
                }
            });

        }
        #endregion

        public override void ClearStaleData()
        {
            LedReportItemsByReason = new ObservableCollection<LedItemCategoryWrapper>();
        }
    }
}
