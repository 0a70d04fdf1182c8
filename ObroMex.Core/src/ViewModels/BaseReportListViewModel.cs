/*
 * Abstract report-list view model that can hold one list page for each application package and
 * moves between pages by swiping. The constructor builds Items from the current package: two pages
 * for Coexist, one otherwise. CurrentItem, declared in the base, picks the active page. ApiCall
 * and UpdateSortingApiCall choose the data-service call from ReportListType and CurrentItem; a
 * combination with no match returns an empty result. The overrides of IsRefreshing, CloseSwipe and
 * ReportItems pass state down to each page wrapper, so only the current page holds rows. The swipe
 * methods move the index by one, clear sort options, reload, then send an analytics event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.ViewModels.Reports;

namespace ObroMex.Core.ViewModels
{
    public abstract class BaseReportListViewModel : BaseReportsViewModel
    {
        /// <summary>
        /// Step size for swipe paging: a left swipe moves +1 through Items and a right swipe moves
        /// -1.
        /// </summary>
        const int Perfix = 1;

        #region Props

        private bool _isSearchOpen;
        private bool _canAddEntity;
        private int _currentItemIndex;
        private bool _showPagerControl;
        /// <summary>
        /// SetCurrentIndex turns an index into a page by following this dictionary's enumeration
        /// order with ElementAt.
        /// </summary>
        private Dictionary<ApplicationPackage, WrapperReportList> _items;
        private bool _isActionListOpen;

        /// <summary>
        /// InitProps reads this during base construction, before the subclass constructor body
        /// runs, so an override must return its value without depending on that body.
        /// </summary>
        public abstract ReportListType ReportListType { get; }

        #endregion

        #region Ctor

        public BaseReportListViewModel()
        {
            InitProps();
        }

        /// <summary>
        /// Builds the pages and passes RefreshCommand to each wrapper. For Coexist it adds Breeding
        /// then Finishing, and leaves Breeding out for branch lists; for any other package it adds
        /// a single page. Example: Coexist with GroupList gives two items, so the pager shows and
        /// Breeding is current at index 0. Coexist with BranchList gives only Finishing, so there
        /// is no pager.
        /// </summary>
        private void InitProps()
        {
            var package = AppServices.BizModelRepository.ApplicationPackage;
            Items = new Dictionary<ApplicationPackage, WrapperReportList>();
            
            // special case for coexist branch list, BR don't have branch list
            if (package == ApplicationPackage.Coexist)
            {
                if (ReportListType != ReportListType.BranchList)
                {
                    Items.AddOrUpdate(ApplicationPackage.Breeding, new WrapperReportList(RefreshCommand));
                }
                Items.AddOrUpdate(ApplicationPackage.Finishing, new WrapperReportList(RefreshCommand));
            }
            else
            {
                Items.AddOrUpdate(package, new WrapperReportList(RefreshCommand));
            }

            // The pager is shown only when there is more than one page.
            ShowPagerControl = Items.Count > 1;
            // Starts on the first page added, and index 0 matches it; each branch above adds at
            // least one page.
            CurrentItem = Items.Keys.FirstOrDefault();
            CurrentItemIndex = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True when the current page is Finishing; every analytics call below passes this flag.
        /// </summary>
        public bool IsFinishingEntity => CurrentItem == ApplicationPackage.Finishing;

        #endregion

        #region Call Api

        /// <summary>
        /// First refreshes CanAddEntity, then picks the fetch for the list type and current page.
        /// Each call receives filter text, LimitReport and sort text; the group calls take
        /// LimitReport first. A combination with no case, such as BranchList on a Breeding page,
        /// falls through to the log below.
        /// </summary>
        protected override Task<WebResult<ReportResponseModel>> ApiCall()
        {
            SetIfCanAddEntity();

            switch (ReportListType)
            {
                case ReportListType.AnimalList:
                    switch (CurrentItem)
                    {
                        case ApplicationPackage.Breeding:
                            return AppServices.DataService.GetAnimalsBreeding(SortFilterModel.FilterText, LimitReport,SortFilterModel.SortText);
                        case ApplicationPackage.Finishing:
                            return AppServices.DataService.GetAnimalsFinishing(SortFilterModel.FilterText, LimitReport,SortFilterModel.SortText);
                    }
                    break;
                case ReportListType.GroupList:
                    switch (CurrentItem)
                    {
                        case ApplicationPackage.Breeding:
                            return AppServices.DataService.GetGroupsBreeding(LimitReport, SortFilterModel.FilterText,SortFilterModel.SortText);
                        case ApplicationPackage.Finishing:
                            return AppServices.DataService.GetGroupsFinishing(LimitReport, SortFilterModel.FilterText,SortFilterModel.SortText);
                    }
                    break;
                case ReportListType.CulledList:
                    switch (CurrentItem)
                    {
                        case ApplicationPackage.Breeding:
                            return AppServices.DataService.GetCulledBreeding(SortFilterModel.FilterText, LimitReport,SortFilterModel.SortText);
                        case ApplicationPackage.Finishing:
                            return AppServices.DataService.GetCulledFinishing(SortFilterModel.FilterText, LimitReport,SortFilterModel.SortText);
                    }
                    break;
                case ReportListType.BranchList:
                    if(CurrentItem == ApplicationPackage.Finishing)
                        return AppServices.DataService.GetBranchesFinishing(SortFilterModel.FilterText, LimitReport,SortFilterModel.SortText);
                    break;
            }

            // Reached only when no case returned a call; the caller gets an empty result instead
            // of an exception.
            AppServices.LogService.LogInfoAndBreak($"missing ReportListType {ReportListType}, ApplicationPackage {CurrentItem}");
            return Task.FromResult(new WebResult<ReportResponseModel>());
        }

        /// <summary>
        /// Saves a changed sort order only when both the last response's Meta and a sort text to
        /// save exist. The saved model pairs the report's uid and time with the new sort. In every
        /// other case an empty WebResult is returned.
        /// </summary>
        protected override Task<WebResult<ReportSortSavingModel>> UpdateSortingApiCall()
        {
            if (ReportResponse?.Meta != null && SortFilterModel?.SortTextForSaveModel != null)
            {
                var model = new ReportSortSavingModel()
                {
                    ReportUid = ReportResponse.Meta.ReportUid,
                    PastReportTime = ReportResponse.Meta.ReportTime,
                    NewSortBy = SortFilterModel.SortTextForSaveModel
                };

                switch (ReportListType)
                {
                    case ReportListType.AnimalList:
                        switch (CurrentItem)
                        {
                            case ApplicationPackage.Breeding:
                                return AppServices.DataService.SaveReportSortingAnimalListBreeding(model);
                            case ApplicationPackage.Finishing:
                                return AppServices.DataService.SaveReportSortingAnimalListFinishing(model);
                        }
                        break;
                    case ReportListType.GroupList:
                        switch (CurrentItem)
                        {
                            case ApplicationPackage.Breeding:
                                return AppServices.DataService.SaveReportSortingGroupListBreeding(model);
                            case ApplicationPackage.Finishing:
                                return AppServices.DataService.SaveReportSortingGroupListFinishing(model);
                        }
                        break;
                    case ReportListType.CulledList:
                        switch (CurrentItem)
                        {
                            case ApplicationPackage.Breeding:
                                return AppServices.DataService.SaveReportSortingCulledListBreeding(model);
                            case ApplicationPackage.Finishing:
                                return AppServices.DataService.SaveReportSortingCulledListFinishing(model);
                        }
                        break;
                    case ReportListType.BranchList:
                        if (CurrentItem == ApplicationPackage.Finishing)
                            return AppServices.DataService.SaveReportSortingBranchListFinishing(model);
                        break;
                    // Unlike ApiCall, a known list type whose page has no case breaks out without
                    // logging; only an unknown list type is logged here.
                    default:
                        AppServices.LogService.LogInfoAndBreak($"missing ReportListType {ReportListType}, ApplicationPackage {CurrentItem}");
                        break;
                }
            }
            return Task.FromResult(new WebResult<ReportSortSavingModel>());
        }

        #endregion

        #region PerfixTitle

        public override string Title
        {
            get => base.Title;
            // When the pager is shown, a non-empty title gets the localized package name as a
            // prefix, looked up by a key such as ApplicationPackage_Finishing. The prefix is fixed
            // at set time, so after a page change the title must be set again to update it.
            set
            {
                string title = value;
                if (!string.IsNullOrEmpty(title) && ShowPagerControl)
                {
                    var translateText = $"{nameof(ApplicationPackage)}_{CurrentItem}";
                    title = TextSource[translateText] + " " + title;
                }

                base.Title = title;
            }
        }

        #endregion

        #region Props

        public bool IsSearchOpen
        {
            get => _isSearchOpen;
            // The callback re-raises IsAddButtonVisible, because that property is derived from
            // this flag.
            set => SetProperty(ref _isSearchOpen, value, async () =>
            {
                await base.RaisePropertyChanged(() => IsAddButtonVisible);
            });
        }

        public bool CanAddEntity
        {
            get => _canAddEntity;
            // Re-raises IsAddButtonVisible for the same reason as IsSearchOpen.
            set => SetProperty(ref _canAddEntity, value, async () =>
            {
                await base.RaisePropertyChanged(() => IsAddButtonVisible);
            });
        }

        /// <summary>
        /// ApiCall calls this at its start; each subclass sets CanAddEntity here for the current
        /// list and page.
        /// </summary>
        public abstract void SetIfCanAddEntity();

        /// <summary>
        /// Example: with adding allowed, opening search hides the button.
        /// </summary>
        public bool IsAddButtonVisible => CanAddEntity && !IsSearchOpen;

        /// <summary>
        /// Position of CurrentItem within Items; InitProps and SetCurrentIndex always change the
        /// two together.
        /// </summary>
        public int CurrentItemIndex
        {
            get => _currentItemIndex;
            set => SetProperty(ref _currentItemIndex, value);
        }

        public bool ShowPagerControl
        {
            get => _showPagerControl;
            set => SetProperty(ref _showPagerControl, value);
        }

        public Dictionary<ApplicationPackage, WrapperReportList> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public bool IsActionListOpen
        {
            get => _isActionListOpen;
            // Unlike the other properties, this raises a change notice on every set, even when the
            // value is the same.
            set
            {
                _isActionListOpen = value;
                RaisePropertyChanged(nameof(IsActionListOpen));
            }
        }

        #endregion

        #region HandlingProperties

        public override bool IsRefreshing
        {
            get => base.IsRefreshing;
            // Pushes the refreshing state to every non-null page wrapper; nothing is pushed while
            // Items is null or empty.
            set
            {
                base.IsRefreshing = value;
                if (Items.IsNotNullOrEmpty())
                {
                    foreach (var item in Items)
                    {
                        if (item.Value != null)
                            item.Value.IsRefreshing = IsRefreshing;
                    }
                }
            }
        }

        public override bool CloseSwipe
        {
            get => base.CloseSwipe;
            // Pushes the swipe-close state to every non-null page wrapper in the same way as
            // IsRefreshing.
            set
            {
                base.CloseSwipe = value;
                if (Items.IsNotNullOrEmpty())
                {
                    foreach (var item in Items)
                    {
                        if (item.Value != null)
                            item.Value.CloseSwipe = CloseSwipe;
                    }
                }
            }
        }

        public override List<ReportRowViewModel> ReportItems
        {
            get => base.ReportItems;
            // Gives the new rows to the current page's wrapper and replaces each other page's
            // non-null list with an empty one, so a page the user left shows no stale rows.
            // Example: with Breeding current, setting rows fills Breeding's list and empties
            // Finishing's. A null Items falls back to an empty dictionary, so nothing is updated.
            set
            {
                base.ReportItems = value;
                var items = Items ?? new Dictionary<ApplicationPackage, WrapperReportList>();
                foreach (var item in items)
                {
                    if (item.Key == CurrentItem)
                    {
                        item.Value.List = ReportItems;
                    }
                    else
                    {
                        if (item.Value != null && item.Value.List != null)
                        {
                            item.Value.List = new List<ReportRowViewModel>();
                        }
                    }
                }
            }
        }

        #endregion

        #region Google Analytics methods

        /// <summary>
        /// Sends an orientation-change event named for the list type, with the orientation as text
        /// and the Finishing flag.
        /// </summary>
        public void SendGoogleAnalyticOrientationChanged(CoreOrientation coreOrientation)
        {
            switch (ReportListType)
            {
                case ReportListType.AnimalList:
                    AppServices.AnalyticBizModelProvider.TrackEvent("animal_List_orientation_change", coreOrientation.ToString(), IsFinishingEntity);
                    break;

                case ReportListType.GroupList:
                    AppServices.AnalyticBizModelProvider.TrackEvent("group_list_orientation_change", coreOrientation.ToString(), IsFinishingEntity);
                    break;

                case ReportListType.CulledList:
                    AppServices.AnalyticBizModelProvider.TrackEvent("culled_list_orientation_change", coreOrientation.ToString(), IsFinishingEntity);
                    break;

                case ReportListType.BranchList:
                    AppServices.AnalyticBizModelProvider.TrackEvent("branch_list_orientation_change", coreOrientation.ToString(), IsFinishingEntity);
                    break;

                default:
                    AppServices.LogService.LogInfoAndBreak($"missing ReportListType {ReportListType}");
                    break;

            }

        }



        /// <summary>
        /// Moves by num pages and returns whether it moved. Example: with two pages at index 1, num
        /// = 1 gives 2, which is not below Count 2, so the move is refused and nothing changes. num
        /// = -1 gives 0, which closes the action list and switches to the first page.
        /// </summary>
        private bool SetCurrentIndex(int num)
        {
            var newIndex = CurrentItemIndex + num;
            if (Items.Count <= newIndex || 0 > newIndex)
            {
                return false;
            }

            IsActionListOpen = false;
            CurrentItem = Items.ElementAt(newIndex).Key;
            CurrentItemIndex = newIndex;
            return true;
        }


        /// <summary>
        /// Swipe left advances one page and does nothing on the last page. After switching it
        /// clears sort options, flags a refresh, awaits the reload, then sends the navigation
        /// event.
        /// </summary>
        public async Task GoToListFromSwipeLeft()
        {
            if (!SetCurrentIndex(Perfix))
            {
                return;
            }

            IsActionListOpen = false;
            SortFilterModel.ClearOptions(false);

            NeedToRefesh = true;
            await RefreshData();
            SetGoogleAnalytic();
        }

        /// <summary>
        /// Mirror of the left swipe that goes back one page and does nothing on the first page;
        /// SetCurrentIndex has already closed the action list.
        /// </summary>
        public async Task GoToListFromSwipeRight()
        {
            if (!SetCurrentIndex(-Perfix))
            {
                return;
            }
            SortFilterModel.ClearOptions(false);
            NeedToRefesh = true;

            await RefreshData();
            SetGoogleAnalytic();

        }

        /// <summary>
        /// Sends a navigation event for the list type; BranchList has no case here, so it goes to
        /// the default log.
        /// </summary>
        private void SetGoogleAnalytic() {
            switch (ReportListType)
            {
                case ReportListType.AnimalList:
                    AppServices.AnalyticBizModelProvider.TrackEvent("navitgate_to_animal_list", "go_to_animal_list", IsFinishingEntity);
                    break;

                case ReportListType.GroupList:
                    AppServices.AnalyticBizModelProvider.TrackEvent("navitgate_to_group_list", "go_to_group_list", IsFinishingEntity);
                    break;

                case ReportListType.CulledList:
                    AppServices.AnalyticBizModelProvider.TrackEvent("navitgate_to_culled_list", "go_to_culled_list", IsFinishingEntity);
                    break;

                default:
                    AppServices.LogService.LogInfoAndBreak($"missing ReportListType {ReportListType}");
                    break;
            }

        }

        /// <summary>
        /// After the base finishes loading, records a screen view named for the list type, tagged
        /// with the Finishing flag.
        /// </summary>
        public override void FinishLoading()
        {
            base.FinishLoading();
            switch (ReportListType)
            {
                case ReportListType.AnimalList:
                    AppServices.AnalyticBizModelProvider.TrackView("animal_list", IsFinishingEntity);
                    break;

                case ReportListType.GroupList:
                    AppServices.AnalyticBizModelProvider.TrackView("group_list", IsFinishingEntity);
                    break;

                case ReportListType.CulledList:
                    AppServices.AnalyticBizModelProvider.TrackView("culled_cows_list", IsFinishingEntity);
                    break;

                case ReportListType.BranchList:
                    AppServices.AnalyticBizModelProvider.TrackView("branch_list", IsFinishingEntity);
                    break;

                default:
                    AppServices.LogService.LogInfoAndBreak($"missing ReportListType {ReportListType}");
                    break;
            }
        }


        #endregion
    }
}
