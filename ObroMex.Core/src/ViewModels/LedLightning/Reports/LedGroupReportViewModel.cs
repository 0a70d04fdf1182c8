/*
 * Groups the report's animals by group name for the group tab. InitializeData clears the old list,
 * then on the thread pool walks ItemSource once. It creates one category per distinct group, in
 * order of first appearance, and adds each animal to its category as a wrapper coloured by LED
 * state. The finished list replaces LedReportItemsByGroup in one assignment. Selecting an animal
 * goes through OnSelectItem to the action given to the constructor, and each category's turn-off
 * goes to TurnLedOffAction.
 */
namespace ObroMex.Core.ViewModels.LedLightning.Reports
{
    using Models.LedLightning;
    using Models.LedLightning.Wrappers;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    public class LedGroupReportViewModel : LedReportBaseViewModel
    {
        #region private memebers
        /// <summary>
        /// Maps a group name to its index in the temporary category list; it is built during one
        /// call and dropped afterwards.
        /// </summary>
        private SortedDictionary<string, int> _set;
        private ObservableCollection<LedItemCategoryWrapper> _ledReportItemsByGroup;
        #endregion

        #region ctor
        public LedGroupReportViewModel(Func<Task> refreshAction, 
                                       List<LedReportItem> itemSource, 
                                       Action<LedReportItem> selectItemAction) : base(refreshAction, itemSource)
        {
            SelectItemAction = selectItemAction;
        }
        #endregion

        #region Public Properties
        public ObservableCollection<LedItemCategoryWrapper> LedReportItemsByGroup
        {
            get => _ledReportItemsByGroup;
            set => SetProperty(ref _ledReportItemsByGroup, value);
        }
        #endregion

        #region Public Methods
        public override Task InitializeData()
        {
            ClearStaleData();
            return Task.Run(() =>
            {
                // ItemSource must be assigned before this runs; when it is empty the list stays as
                // the empty one set by ClearStaleData.
                if (ItemSource.Any())
                {
                    var tmpList = new List<LedItemCategoryWrapper>();
                    if (_set == null)
                    {
                        _set = new SortedDictionary<string, int>();
                    }
                    AppServices.AnalyticBizModelProvider.TrackEvent("led_lightning", "turning_off_led", "by_group");
                    var iterator = 0;
                    foreach (var reportItem in ItemSource)
                    {
                        // Example: groups B, A, B give the map A→1, B→0 and the list [B with two
                        // animals, A with one]; the order follows first appearance, not the
                        // dictionary's sort order.
                        if (!_set.ContainsKey(reportItem.GroupName))
                        {
                            _set.Add(reportItem.GroupName, iterator++);
                            tmpList.Add(new LedItemCategoryWrapper(TurnLedOffAction)
                            {
                                Title = reportItem.GroupName,
                                LeftIcon = "group",
                            });
                        }

                        tmpList[_set[reportItem.GroupName]]?.AddNewItem(new LedReportItemWrapper<LedReportItem>(OnSelectItem, reportItem, EntityColor(reportItem.IsLedOn), TextColor(reportItem.IsLedOn)));
                    }

                    LedReportItemsByGroup = new ObservableCollection<LedItemCategoryWrapper>(tmpList);
                    // Reset so the next call starts from an empty map.
                    _set = null;
                }
            });
        }
        #endregion
        public override void ClearStaleData()
        {
            LedReportItemsByGroup = new ObservableCollection<LedItemCategoryWrapper>();
        }
    }
}
