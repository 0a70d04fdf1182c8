/*
 * Backs a screen that creates or edits a working list: a name plus items, each based on either a
 * report or an animal, with a number of beeps. Initialize loads metadata and then picks Edit mode
 * when a navigation parameter is present, wrapping its items, or New mode with an empty
 * collection. Report and animal dialog view models get this object as their IWorkingListAddClient,
 * and AddItem and EditItem merge items into the collection. Each item wrapper holds callbacks for
 * deletion and selection. Validate recomputes ShowApply after any name or item change, and OnApply
 * converts the items to API settings and posts a create or an edit, closing on success or showing
 * the error.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.ApiModels;
using ObroMex.Core.Models.WorkingList.Wrappers;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.WorkingList
{
    public class WorkingListCreateViewModel : BaseViewModel<WorkingListModel>, IWorkingListAddClient
    {
        /// <summary>
        /// Set once in Initialize and read by OnApply to choose between the create and edit calls.
        /// </summary>
        private ViewMode _viewMode;
        /// <summary>
        /// Its Reports are passed to the report dialog, both when adding a new report item and when
        /// opening an existing one.
        /// </summary>
        private WorkingListMetaDataModel _workingListMetaData;
        private string _errorMessage;

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { SetProperty(ref _errorMessage, value); }
        }

        private string _workingListName = string.Empty;
        /// <summary>
        /// The setter calls Validate, so ShowApply follows every change to the name.
        /// </summary>
        public string WorkingListName
        {
            get { return _workingListName; }
            set
            {
                SetProperty(ref _workingListName, value);

                Validate();
            }
        }

        private bool _showApply;
        /// <summary>
        /// Written only by Validate.
        /// </summary>
        public bool ShowApply
        {
            get { return _showApply; }
            set { SetProperty(ref _showApply, value); }
        }

        private ObservableCollection<WorkingListItemWrapper<WorkingListItemModel>> _workingListItems;
        public ObservableCollection<WorkingListItemWrapper<WorkingListItemModel>> WorkingListItems
        {
            get { return _workingListItems; }
            set { SetProperty(ref _workingListItems, value); }
        }

        private WorkingListAddAnimalsViewModel<WorkingListCreateViewModel> _workingListAddAnimalsViewModel;
        public WorkingListAddAnimalsViewModel<WorkingListCreateViewModel> WorkingListAddAnimalsViewModel
        {
            get { return _workingListAddAnimalsViewModel; }
            set { SetProperty(ref _workingListAddAnimalsViewModel, value); }
        }

        private WorkingListAddReportViewModel<WorkingListCreateViewModel> _workingListAddReportViewModel;
        public WorkingListAddReportViewModel<WorkingListCreateViewModel> WorkingListAddReportViewModel
        {
            get { return _workingListAddReportViewModel; }
            set { SetProperty(ref _workingListAddReportViewModel, value); }
        }

        private ICommand _addReportCommand;
        public ICommand AddReportCommand => _addReportCommand ?? (_addReportCommand = new MvxCommand(OnAddReport));

        private ICommand _addAnimalsCommand;
        public ICommand AddAnimalsCommand => _addAnimalsCommand ?? (_addAnimalsCommand = new MvxCommand(OnAddAnimals));

        private ICommand _closeCommand;
        /// <summary>
        /// Closes the screen without saving any pending changes.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new MvxAsyncCommand(async () => await AppServices.NavigationService.CloseViewModel(this)));

        private ICommand _applyCommand;
        public ICommand ApplyCommand => _applyCommand ?? (_applyCommand = new MvxAsyncCommand(OnApply));

        #region Overrides

        /// <summary>
        /// The metadata is loaded before the mode is chosen, so both the add and the select paths
        /// can read its reports.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            _workingListMetaData = await AppServices.WorkingListService.GetMetaData();
            // A null result from the service is replaced with an empty model, so later reads of
            // Reports in OnAddReport do not dereference null.
            if (_workingListMetaData == null)
                _workingListMetaData = new WorkingListMetaDataModel();

            // A navigation parameter means an existing list is being edited. Each of its items is
            // wrapped with the delete and select callbacks, like the items that AddItem adds
            // later.
            if (NavigationParameter != null)
            {
                _viewMode = ViewMode.Edit;
                WorkingListName = NavigationParameter.Name;
                Title = NavigationParameter.Name;
                WorkingListItems = new ObservableCollection<WorkingListItemWrapper<WorkingListItemModel>>(NavigationParameter.Items.Select(workingListItem =>
                    new WorkingListItemWrapper<WorkingListItemModel>(
                        workingListItem,
                        DeleteWorkingListItem,
                        WorkingListItemSelected
                    )));
            }
            else
            {
                _viewMode = ViewMode.New;
                Title = TextSource["WorkingListCreate_NewTitle"];
                WorkingListItems = new ObservableCollection<WorkingListItemWrapper<WorkingListItemModel>>();
            }

            // In Edit mode the WorkingListName setter runs Validate before WorkingListItems is
            // assigned, and the null-conditional Count in Validate covers that. This call then
            // sets ShowApply against the final state.
            Validate();
        }
        #endregion

        #region Private

        /// <summary>
        /// The guard repeats the name and item checks of Validate, but not the view-only check.
        /// IsLoading is cleared in the finally block on success, on failure, on the early return
        /// and on an exception.
        /// </summary>
        private async Task OnApply()
        {
            IsLoading = true;

            try
            {
                if (WorkingListItems.Count > 0 && !string.IsNullOrEmpty(WorkingListName))
                {
                    WebResult<WorkingListApiModel> workingListResult = null;

                    switch (_viewMode)
                    {
                        case ViewMode.New:
                            workingListResult = await CreateNewWorkingList();
                            break;

                        case ViewMode.Edit:
                            workingListResult = await SaveWorkingList();
                            break;

                        default:
                            // Any mode other than New or Edit returns without posting, and the
                            // finally block still clears IsLoading.
                            return;
                    }

                    // The keyboard is hidden and the screen closed only when the service reports
                    // no error. Otherwise the error text is shown and the screen stays open.
                    if (!workingListResult.HasError)
                    {
                        AppServices.ApplicationProvider.HideKeyBoard();

                        await AppServices.NavigationService.CloseViewModel(this);
                    }
                    else
                        ErrorMessage = ErrorHelper.SetError(workingListResult.ErrorMessage);
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Reads NavigationParameter.Id. OnApply reaches this only in Edit mode, which Initialize
        /// sets only when the parameter is non-null.
        /// </summary>
        private async Task<WebResult<WorkingListApiModel>> SaveWorkingList()
        {
            var postModel = new WorkingListApiModel()
            {
                Id = NavigationParameter.Id,
                WorkingListName = WorkingListName,
                Settings = ConvertToApiSettingsList()
            };
            return await AppServices.DataService.EditWorkingList(postModel);
        }

        /// <summary>
        /// A zero id is sent as null. For example, an item with AnimalId 12 and ReportId 0 becomes
        /// AnimalId 12, ReportId null and SpecialFilters null. SpecialFilters is sent only when a
        /// report id is present.
        /// </summary>
        private List<WorkingListSettingApiModel> ConvertToApiSettingsList()
        {
            return WorkingListItems.Select(wli => new WorkingListSettingApiModel()
            {
                AnimalId = wli.Item.AnimalId == 0 ? (int?)null : wli.Item.AnimalId,
                NumberOfBeeps = wli.Item.NumberOfBeeps,
                ReportId = wli.Item.ReportId == 0 ? (int?)null : wli.Item.ReportId,
                SpecialFilters = wli.Item.ReportId == 0 ? (bool?)null : wli.Item.SpecialFilters,
                Id = wli.Item.Id
            }).ToList();
        }

        private async Task<WebResult<WorkingListApiModel>> CreateNewWorkingList()
        {
            var postModel = new WorkingListApiModel()
            {
                WorkingListName = WorkingListName,
                Settings = ConvertToApiSettingsList()
            };
            return await AppServices.DataService.CreateNewWorkingList(postModel);
        }

        /// <summary>
        /// Finds the wrapper whose Item equals the given model. It then calls Validate, so removing
        /// the last item hides Apply.
        /// </summary>
        private void DeleteWorkingListItem(WorkingListItemModel workingListItem)
        {
            var workingListItemWrapper = WorkingListItems.FirstOrDefault(wli => wli.Item == workingListItem);
            if (workingListItemWrapper != null)
            {
                WorkingListItems.Remove(workingListItemWrapper);

                Validate();
            }
        }

        /// <summary>
        /// The switch runs inside Task.Run, so the dialog properties are assigned off the calling
        /// thread. The existing item is passed to the dialog, whereas the add commands pass null. A
        /// BasedOn value other than Report or Animal opens nothing.
        /// </summary>
        private async Task WorkingListItemSelected(WorkingListItemModel workingListItem)
        {
            await Task.Run(() =>
            {
                switch (workingListItem.BasedOn)
                {
                    case WorkingListItemBasedOn.Report:
                        WorkingListAddReportViewModel = new WorkingListAddReportViewModel<WorkingListCreateViewModel>(this, workingListItem, _workingListMetaData?.Reports);
                        break;

                    case WorkingListItemBasedOn.Animal:
                        WorkingListAddAnimalsViewModel = new WorkingListAddAnimalsViewModel<WorkingListCreateViewModel>(this, workingListItem);
                        break;
                }
            });
        }

        /// <summary>
        /// A null item opens the report dialog for a new entry, with the metadata reports to choose
        /// from.
        /// </summary>
        private void OnAddReport()
        {
            WorkingListAddReportViewModel = new WorkingListAddReportViewModel<WorkingListCreateViewModel>(this, null, _workingListMetaData.Reports);
        }

        private void OnAddAnimals()
        {
            // A null item opens the animal dialog for a new entry.
            WorkingListAddAnimalsViewModel = new WorkingListAddAnimalsViewModel<WorkingListCreateViewModel>(this, null);
        }
        #endregion

        #region Interfaces

        /// <summary>
        /// Merges rather than duplicates: animal items are matched by AnimalId and all others by
        /// ReportId. For example, adding animal 7 with 3 beeps while animal 7 exists with 1 beep
        /// changes the existing item to 3 beeps and leaves the count unchanged.
        /// </summary>
        public void AddItem(WorkingListItemModel workingListItem)
        {
            var add = true;
            if (workingListItem.BasedOn == WorkingListItemBasedOn.Animal)
            {
                var itemFound = WorkingListItems.FirstOrDefault(wli => wli.Item.AnimalId == workingListItem.AnimalId);
                if (itemFound != null)
                {
                    itemFound.Item.NumberOfBeeps = workingListItem.NumberOfBeeps;
                    // The beeps view model is rebuilt from the updated count so that it reflects
                    // the new value.
                    itemFound.Item.WorkingListBeepsViewModel = new WorkingListBeepsViewModel(itemFound.Item.NumberOfBeeps);
                    add = false;
                }
            }
            else
            {
                var itemFound = WorkingListItems.FirstOrDefault(wli => wli.Item.ReportId == workingListItem.ReportId);
                if (itemFound != null)
                {
                    // Report items also take the incoming SpecialFilters, while animal matches
                    // update only the beeps.
                    itemFound.Item.SpecialFilters = workingListItem.SpecialFilters;
                    itemFound.Item.NumberOfBeeps = workingListItem.NumberOfBeeps;
                    itemFound.Item.WorkingListBeepsViewModel = new WorkingListBeepsViewModel(itemFound.Item.NumberOfBeeps);
                    add = false;
                }
            }

            // Validate runs only when an item is actually added, since an update leaves the count
            // and the name as they were.
            if (add)
            {
                WorkingListItems.Add(new WorkingListItemWrapper<WorkingListItemModel>(
                    workingListItem,
                    DeleteWorkingListItem,
                    WorkingListItemSelected));

                Validate();
            }
        }

        /// <summary>
        /// Matches on BasedOn and on the matching id, then replaces the wrapper's Item with a Copy
        /// of the incoming model instead of storing the instance passed in. When nothing matches,
        /// the call has no effect.
        /// </summary>
        public void EditItem(WorkingListItemModel workingListItem)
        {
            WorkingListItemWrapper<WorkingListItemModel> origWorkingListItem;
            if (workingListItem.BasedOn == WorkingListItemBasedOn.Animal)
                origWorkingListItem = WorkingListItems.FirstOrDefault(wli => wli.Item.BasedOn == workingListItem.BasedOn &&
                                                                        wli.Item.AnimalId == workingListItem.AnimalId);
            else
                origWorkingListItem = WorkingListItems.FirstOrDefault(wli => wli.Item.BasedOn == workingListItem.BasedOn &&
                                                                    wli.Item.ReportId == workingListItem.ReportId);

            if (origWorkingListItem != null)
                origWorkingListItem.Item = workingListItem.Copy();
        }
        #endregion

        private void Validate()
        {
            // Apply is shown only for a user who is not view-only, with a non-empty name and at
            // least one item. A null collection counts as empty, because a null Count is not
            // greater than zero.
            if (!IsViewOnlyUser && !string.IsNullOrEmpty(WorkingListName) && WorkingListItems?.Count > 0)
                ShowApply = true;
            else
                ShowApply = false;
        }
    }
}
