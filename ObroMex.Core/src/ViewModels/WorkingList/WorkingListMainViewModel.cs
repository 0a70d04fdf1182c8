/*
 * Shows the user's working lists and lets them open, create, refresh or delete one. Initialize
 * loads report metadata and the animal search entities once. FetchWorkingLists then pulls the
 * lists, wraps each one with OnDelete as its delete action, and fills in animal or report names
 * from those cached sources. Once Initialize completes without an exception, each later
 * ViewAppeared refetches. Deleting goes through a DeleteDialogViewModel whose Yes calls
 * DeleteWorkingList, which deletes on the service and then refetches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.Wrappers;
using ObroMex.Core.ViewModels.WorkingList.Interfaces;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.WorkingList
{
    public class WorkingListMainViewModel : BaseViewModel<InitParams>, IWorkingListViewModel
    {
        /// <summary>
        /// Set only at the end of a successful Initialize; until then ViewAppeared skips fetching,
        /// and if Initialize throws it stays false, so later appearances never refetch.
        /// </summary>
        private bool _viewInitialized = false;
        /// <summary>
        /// Holds only cows, males and young stock; stays null when the search call fails or returns
        /// no data, which leaves every AnimalName null.
        /// </summary>
        private List<SearchEntity> _animalsSource;

        private WorkingListMetaDataModel _workingListMetaData;

        #region Properties

        private bool _isRefreshing = false;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                // Raises a change even when the value is unchanged, unlike SetProperty.
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        private DeleteDialogViewModel _deleteDialogViewModel;
        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get { return _deleteDialogViewModel; }
            set { SetProperty(ref _deleteDialogViewModel, value); }
        }

        private ObservableCollection<WorkingListItemWrapper<WorkingListModel>> _workingLists;
        /// <summary>
        /// The collection of working lists
        /// </summary>
        public ObservableCollection<WorkingListItemWrapper<WorkingListModel>> WorkingLists
        {
            get { return _workingLists; }
            set { SetProperty(ref _workingLists, value); }
        }

        private bool _isListEmpty;
        public bool IsListEmpty
        {
            get { return _isListEmpty; }
            set
            {
                SetProperty(ref _isListEmpty, value);
                // ShowAddNewTaskButton depends on IsListEmpty, so its change is raised here too.
                RaisePropertyChanged(() => ShowAddNewTaskButton);
            }
        }

        public bool ShowAddNewTaskButton
        {
            get
            {
                // True only when there is at least one list and the user is not view-only.
                return !IsListEmpty && !IsViewOnlyUser;
            }
        }

        #endregion

        #region Commands

        private ICommand _workingListSelectedCommand;
        public ICommand WorkingListSelectedCommand
        {
            get
            {
                return _workingListSelectedCommand ?? (_workingListSelectedCommand = new MvxAsyncCommand<WorkingListItemWrapper<WorkingListModel>>(OnWorkingListSelected));
            }
        }

        private ICommand _newWorkingListCommand;
        public ICommand NewWorkingListCommand
        {
            get
            {
                return _newWorkingListCommand ?? (_newWorkingListCommand = new MvxAsyncCommand(OnNewWorkingList));
            }
        }

        private ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand ?? (_refreshCommand = new MvxAsyncCommand(OnRefresh));
            }
        }

        #endregion

        #region ViewModel Lifecycle

        public string ViewTitle { get; private set; }

        /// <summary>
        /// This is async void, so exceptions cannot reach the caller; they are caught and logged
        /// here instead.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            if (_viewInitialized)
            {
                // On page entrance, data is (re)fetched from web, and bound to UI
                try
                {
                    await FetchWorkingLists();
                }
                catch (Exception e)
                {
                    AppServices.LogService.HandleException(e);
                }
            }
        }

        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;

                await base.Initialize();
                ViewTitle = TextSource["WorkingListMain_Title"];
                // Falls back to an empty model so the name lookups in FetchWorkingLists meet a
                // non-null metadata object.
                _workingListMetaData = await AppServices.WorkingListService.GetMetaData() ?? new WorkingListMetaDataModel();

                var animalsResult = await AppServices.DataService.GetSearchEntities();
                if (!animalsResult.HasError && animalsResult.HasData)
                {
                    _animalsSource = animalsResult.Data?.Result?
                        .Where(e => e.EntityType == EntityTypes.Cow || 
                                    e.EntityType == EntityTypes.Male ||
                                    e.EntityType == EntityTypes.YoungStock)
                        .Select(e => e)
                        .ToList();
                }

                await FetchWorkingLists();

                _viewInitialized = true;
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                // FetchWorkingLists already clears IsLoading in its own finally, so the flag drops
                // before Initialize ends; this covers the paths that throw earlier.
                IsLoading = false;
            }
        }

        #endregion

        #region Actions
        
        private void OnDelete(WorkingListModel workingList)
        {
            // Passed to each wrapper as its delete action; replacing DeleteDialogViewModel raises
            // its change, and the dialog's Yes calls DeleteWorkingList with this list's Id.
            DeleteDialogViewModel = new DeleteDialogViewModel(WorkingListType.Wand, workingList.Id, DeleteWorkingList);
        }

        /// <summary>
        /// There is no catch here, so a failed delete or refetch propagates to the dialog's async
        /// command; the finally still resets IsLoading.
        /// </summary>
        private async Task DeleteWorkingList(int workingListId)
        {
            try
            {
                IsLoading = true;

                await AppServices.DataService.DeleteWorkingList(workingListId);

                await FetchWorkingLists();
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task OnWorkingListSelected(WorkingListItemWrapper<WorkingListModel> workingList)
        {
            // Passes the wrapped model to the create view; OnNewWorkingList passes null instead.
            await AppServices.NavigationService.NavigateToView<WorkingListCreateViewModel, WorkingListModel>(workingList.Item);
        }

        private async Task OnNewWorkingList()
        {
            await AppServices.NavigationService.NavigateToView<WorkingListCreateViewModel, WorkingListModel>(null);
        }

        private async Task FetchWorkingLists()
        {
            try
            {
                IsLoading = true;

                var task = await AppServices.DataService.GetWorkingLists();

                // On an error or empty result, WorkingLists and IsListEmpty keep their previous
                // values.
                if (!task.HasError
                    && task.HasData)
                {
                    // The whole collection is replaced rather than updated in place, and each
                    // service item is wrapped in a new WorkingListModel with OnDelete attached.
                    WorkingLists = new ObservableCollection<WorkingListItemWrapper<WorkingListModel>>(task.Data
                                                                                                          .Select(wl => new WorkingListItemWrapper<WorkingListModel>(new WorkingListModel(wl), OnDelete)));
                    foreach (var item in WorkingLists)
                    {
                        if (item?.Item?.Items != null)
                        {
                            foreach (var workingListItem in item.Item.Items)
                            {
                                // An item refers to either an animal or a report. AnimalId above 0
                                // looks up the animal name by EntityId. Otherwise, for example
                                // with AnimalId 0 and ReportId 5, ReportName becomes the Name of
                                // the metadata report with Id 5, or null when none matches.
                                if (workingListItem.AnimalId > 0)
                                {
                                    workingListItem.AnimalName = _animalsSource?.FirstOrDefault(entity => entity.EntityId == workingListItem.AnimalId)?.EntityName;
                                }
                                else
                                {
                                    workingListItem.ReportName = _workingListMetaData?.Reports?.FirstOrDefault(report => report.Id == workingListItem.ReportId)?.Name;
                                }
                            }
                        }
                    }

                    if (IsViewOnlyUser)
                    {
                        // View-only users get every wrapper's CanDelete set to false after each
                        // fetch, since the wrappers are recreated each time.
                        Parallel.ForEach(WorkingLists, item => item.CanDelete = false);
                    }

                    IsListEmpty = !WorkingLists.Any();
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task OnRefresh()
        {
            try
            {
                await FetchWorkingLists();
            }
            finally
            {
                // Cleared after the fetch so the pull-to-refresh indicator stays until data is in,
                // also when the fetch throws.
                IsRefreshing = false;
            }
        }

        #endregion
    }
}
