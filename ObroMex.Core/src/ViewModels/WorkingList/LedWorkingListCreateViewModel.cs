/*
 * Drives the screen that creates or edits an LED working list task, which is either by report
 * (groups, week days, report and quick filter) or by animals (animals, repeat days, task name and
 * start date). Initialize takes metadata and any existing task from the navigation parameter,
 * builds the task-type and report lists, fills the fields, and creates the child view models for
 * one type or for both. Setters of the report, start time, start date and animal task name call
 * ValidateSave, which sets ShowApply from the fields the selected type needs. Apply turns the
 * fields into an API model for the selected type and sends a create or an edit request, closing
 * the screen on success. Deletion goes through a DeleteDialogViewModel whose callback deletes the
 * task and closes the screen.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Led;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.ViewModels.WorkingList.Interfaces;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate.Wrappers;
using ObroMex.Core.Models.WorkingList.ApiModels;
using ObroMex.Core.Models.WorkingList.Wrappers;
using ObroMex.Core.ViewModels.LedLightning;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;

namespace ObroMex.Core.ViewModels.WorkingList
{
    public class LedWorkingListCreateViewModel : BaseViewModel<LedWorkingListCreateParams>, ILedWorkingListCreateViewModel, IRadioBtnSetup
    {
        #region Private Members

        /// <summary>
        /// Built by RegexHelper with the argument 50; the AnimalLedTaskName setter only accepts
        /// non-empty input that matches it.
        /// </summary>
        private readonly string _pattern = RegexHelper.GetLengthRestrictionRegexExpression(50);
        /// <summary>
        /// Comes from the navigation parameter; supplies the reports, and the groups passed to the
        /// groups child view model.
        /// </summary>
        private LedWorkingListMetadata _metadata;
        private ViewMode _viewMode;
        private LedTaskRepeatDaysViewModel _ledTaskRepeatDaysViewModel;
        private LedTaskAddGroupsViewModel _ledTaskAddGroupsViewModel;
        private LedTaskAddAnimalsViewModel _ledTaskAddAnimalsViewModel;
        private LedTaskRepeatEveryViewModel _ledTaskRepeatEveryViewModel;
        private BlinkSelectorViewModel _blinkSelectorViewModel;
        private DeleteDialogViewModel _deleteDialogViewModel;
        private List<SelectItemModel<LedTaskType?>> _taskTypesItemsSource;
        private SelectItemModel<LedTaskType?> _taskTypeSelectedItem;
        private SelectItemModel<ReportModel> _reportSelectedItem;
        private bool _showDeleteButton;
        private string _reportFilterText;
        private bool _reportFilterChecked;
        private bool _reportFilterEnabled;
        private bool _showReportFilter;
        private ObservableCollection<SelectItemModel<ReportModel>> _reportsItemsSource;
        private TimeSpan? _startTime;
        private DateTime? _startDate;
        private LedBlinkDurationViewModel _ledBlinkDurationViewModel;
        /// <summary>
        /// Starts empty, so a by-report task can't be applied until days are added; in edit mode it
        /// is replaced by the task's own list.
        /// </summary>
        private List<int> _daysOfWeek = new List<int>();
        private int? _id;
        private string _errorMessage;
        private string _workingListName = string.Empty;
        private bool _showApply;
        private string _animalLedTaskName;
        private ICommand _removeCommand;
        private ICommand _closeCommand;
        private ICommand _applyCommand;

        #endregion

        #region Public Properties

        public LedWorkingListModel LedTask { get; set; }

        public ViewMode ViewMode
        {
            get => _viewMode; private set => SetProperty(ref _viewMode, value);
        }

        public LedTaskRepeatDaysViewModel LedTaskRepeatDaysViewModel
        {
            get => _ledTaskRepeatDaysViewModel;
            set => SetProperty(ref _ledTaskRepeatDaysViewModel, value);
        }

        public LedTaskAddGroupsViewModel LedTaskAddGroupsViewModel
        {
            get => _ledTaskAddGroupsViewModel;
            set => SetProperty(ref _ledTaskAddGroupsViewModel, value);
        }

        public LedTaskAddAnimalsViewModel LedTaskAddAnimalsViewModel
        {
            get => _ledTaskAddAnimalsViewModel;
            set => SetProperty(ref _ledTaskAddAnimalsViewModel, value);
        }

        public LedTaskRepeatEveryViewModel LedTaskRepeatEveryViewModel
        {
            get => _ledTaskRepeatEveryViewModel;
            set => SetProperty(ref _ledTaskRepeatEveryViewModel, value);
        }

        public BlinkSelectorViewModel BlinkSelectorViewModel
        {
            get => _blinkSelectorViewModel;
            set => SetProperty(ref _blinkSelectorViewModel, value);
        }

        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get => _deleteDialogViewModel;
            set => SetProperty(ref _deleteDialogViewModel, value);
        }

        public List<SelectItemModel<LedTaskType?>> TaskTypesItemsSource
        {
            get => _taskTypesItemsSource;
            set => SetProperty(ref _taskTypesItemsSource, value);
        }

        public SelectItemModel<LedTaskType?> TaskTypeSelectedItem
        {
            get => _taskTypeSelectedItem;
            set => SetProperty(ref _taskTypeSelectedItem, value);
        }

        /// <summary>
        /// Copies the report's quick filter defaults only when the new item has a model; a null
        /// selection leaves the old filter fields as they were, but validation still runs.
        /// </summary>
        public SelectItemModel<ReportModel> ReportSelectedItem
        {
            get => _reportSelectedItem;
            set
            {
                SetProperty(ref _reportSelectedItem, value);
                if (_reportSelectedItem?.Model != null)
                    SetReportFilter();
                ValidateSave();
            }
        }

        public bool ShowDeleteButton
        {
            get => _showDeleteButton;
            set => SetProperty(ref _showDeleteButton, value);
        }

        public string ReportFilterText
        {
            get => _reportFilterText;
            set => SetProperty(ref _reportFilterText, value);
        }

        public bool ReportFilterChecked
        {
            get => _reportFilterChecked;
            set => SetProperty(ref _reportFilterChecked, value);
        }

        public bool ReportFilterEnabled
        {
            get => _reportFilterEnabled;
            set => SetProperty(ref _reportFilterEnabled, value);
        }

        public bool ShowReportFilter
        {
            get => _showReportFilter;
            set => SetProperty(ref _showReportFilter, value);
        }

        public ObservableCollection<SelectItemModel<ReportModel>> ReportsItemsSource
        {
            get => _reportsItemsSource;
            set => SetProperty(ref _reportsItemsSource, value);
        }

        public TimeSpan? StartTime
        {
            get => _startTime;
            set
            {
                SetProperty(ref _startTime, value);
                ValidateSave();
            }
        }

        public DateTime? StartDate
        {
            get => _startDate;
            set
            {
                SetProperty(ref _startDate, value);
                ValidateSave();
            }
        }

        public LedBlinkDurationViewModel LedBlinkDurationViewModel
        {
            get => _ledBlinkDurationViewModel;
            set => SetProperty(ref _ledBlinkDurationViewModel, value);
        }

        public List<int> DaysOfWeek
        {
            get => _daysOfWeek;
            set => SetProperty(ref _daysOfWeek, value);
        }

        public int? Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public string WorkingListName
        {
            get => _workingListName;
            set => SetProperty(ref _workingListName, value);
        }

        public bool ShowApply
        {
            get => _showApply;
            set => SetProperty(ref _showApply, value);
        }

        /// <summary>
        /// Input that is not empty and doesn't match the pattern is dropped, and a change
        /// notification is raised so a bound control shows the stored value again. Validation runs
        /// either way.
        /// </summary>
        public string AnimalLedTaskName
        {
            get => _animalLedTaskName;
            set
            {
                if (string.IsNullOrEmpty(value) || Regex.IsMatch(value, _pattern))
                    SetProperty(ref _animalLedTaskName, value);
                else RaisePropertyChanged(() => AnimalLedTaskName);
                ValidateSave();
            }
        }

        /// <summary>
        /// Each command is created on first access and then cached in its field.
        /// </summary>
        public ICommand RemoveCommand => _removeCommand ?? (_removeCommand = new MvxCommand(OnRemove));

        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new MvxAsyncCommand(OnClose));

        public ICommand ApplyCommand => _applyCommand ?? (_applyCommand = new MvxAsyncCommand(OnApply));

        #endregion

        #region Override Method

        public override async Task Initialize()
        {
            try
            {
                await base.Initialize();
                // Cleared in the finally block, so the loading state ends even if a step throws.
                IsLoading = true;
                if (NavigationParameter != null)
                {
                    _metadata = NavigationParameter.Metadata;
                    LedTask = NavigationParameter.LedModel;
                }

                // Created before either duration view model, because their MaxValue reads
                // IsBlinkSlow; the subscription is removed in OnDestroy.
                BlinkSelectorViewModel = new BlinkSelectorViewModel();
                BlinkSelectorViewModel.BlinkTypeChanged += BlinkSelectorViewModel_BlinkTypeChanged;
                // Both the lowest allowed blink duration and the default for a new task are 10.
                var minValue = 10;
                var normalDuration = 10;
                TaskTypesItemsSource = new List<SelectItemModel<LedTaskType?>>();
                // Must come before any setter that calls ValidateSave, since ValidateSave reads
                // TaskTypeSelectedItem.Model.
                SetTaskBy();
                // Each report becomes a select item whose display text is looked up in TextSource
                // by the report's name.
                ReportsItemsSource = new ObservableCollection<SelectItemModel<ReportModel>>(SearchHelper.GetSelectItemsSource(_metadata.Reports, r => TextSource[r.Name]));
                if (LedTask != null) // User wants to edit LED
                {
                    ViewMode = ViewMode.Edit;
                    // Picks the list entry whose model equals the stored task type; this can be
                    // null if no entry matches.
                    TaskTypeSelectedItem = TaskTypesItemsSource.FirstOrDefault(filter => filter.Model == LedTask.TaskType);
                    WorkingListName = LedTask.Name;
                    Title = TextSource["LedTask_EditTaskTitle"];
                    // Set before the duration view model exists, so the limit below uses the
                    // stored blink type: 600 for slow blinking, otherwise 240. If this raises
                    // BlinkTypeChanged, the handler does nothing because LedBlinkDurationViewModel
                    // is still null.
                    BlinkSelectorViewModel.BlinkType = LedTask.BlinkType;
                    StartTime = LedTask.StartTime;
                    LedBlinkDurationViewModel = new LedBlinkDurationViewModel
                    {
                        MinValue = minValue,
                        MaxValue = BlinkSelectorViewModel.IsBlinkSlow ? 600 : 240,
                        Value = LedTask.Duration
                    };
                    DaysOfWeek = LedTask.Days;
                    // A task without an id ends up with Id 0 rather than null.
                    Id = LedTask.Id.GetValueOrDefault();
                    StartDate = LedTask.StartDate;
                    AnimalLedTaskName = LedTask.AnimalTaskName;
                    // The report is matched by id. Selecting it applies that report's quick filter
                    // defaults.
                    ReportSelectedItem =
                        ReportsItemsSource.FirstOrDefault(filter => filter.Model.Id == LedTask.ReportId);
                    // Runs after the report is selected, so the saved quick filter value replaces
                    // the report's default.
                    ReportFilterChecked = LedTask.QuickFilterValue;
                    // Only the child view models for the task's own type are built. The others
                    // stay null, which the null-conditional reads in
                    // CreateWorkingListApiModelByType and ValidateSave allow for.
                    await InitializeRepeatAndSelectionModelsByType(TaskTypeSelectedItem?.Model);
                    // The delete button appears only in edit mode and only when the task says it
                    // can be deleted.
                    ShowDeleteButton = ViewMode == ViewMode.Edit && LedTask.IsDeleteable;
                }
                else // User wants to create new LED 
                {
                    ViewMode = ViewMode.New;
                    Title = TextSource["LedTask_NewTaskTitle"];
                    // The first report becomes the default; if the list is empty this is null and
                    // Apply stays hidden for by-report tasks.
                    ReportSelectedItem = ReportsItemsSource.FirstOrDefault();
                    // An empty model is assigned so that LedTask is never null after Initialize in
                    // create mode.
                    LedTask = new LedWorkingListModel();
                    LedBlinkDurationViewModel = new LedBlinkDurationViewModel
                    {
                        MinValue = minValue,
                        MaxValue = BlinkSelectorViewModel.IsBlinkSlow ? 600 : 240,
                        Value = normalDuration
                    };
                    // The default name is the localized "Manual" text, which goes through the same
                    // pattern check as user input.
                    AnimalLedTaskName = TextSource["Manual"];
                    // Called with no type, so all four child view models are built and the user
                    // can switch between task types.
                    await InitializeRepeatAndSelectionModelsByType();
                    ShowDeleteButton = false;
                }

                // Run once more after every field is set, so ShowApply reflects the complete
                // initial state.
                ValidateSave();
            }
            finally
            {
                IsLoading = false;
            }
        }
        /// <summary>
        /// Removing the handler stops the blink selector from calling back into this view model
        /// after it is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            BlinkSelectorViewModel.BlinkTypeChanged -= BlinkSelectorViewModel_BlinkTypeChanged;
            base.OnDestroy();
        }
        #endregion

        #region Private Method

        /// <summary>
        /// With a null type it builds the groups, repeat-every, animals and repeat-days view
        /// models. ByReport builds only groups and repeat-every, ByAnimals builds only animals and
        /// repeat-days, and any other value builds none. Each child gets this view model as its
        /// parent.
        /// </summary>
        private async Task InitializeRepeatAndSelectionModelsByType(LedTaskType? type = null)
        {
            if (type is null)
            {
                LedTaskAddGroupsViewModel = new LedTaskAddGroupsViewModel(this);
                await LedTaskAddGroupsViewModel.SetGroups(_metadata.Groups);

                LedTaskRepeatEveryViewModel = new LedTaskRepeatEveryViewModel(this);

                LedTaskAddAnimalsViewModel = new LedTaskAddAnimalsViewModel(this);
                await LedTaskAddAnimalsViewModel.SetAnimals();

                LedTaskRepeatDaysViewModel = new LedTaskRepeatDaysViewModel(this);
            }
            else
            {
                switch (type)
                {
                    case LedTaskType.ByReport:
                        LedTaskAddGroupsViewModel = new LedTaskAddGroupsViewModel(this);
                        await LedTaskAddGroupsViewModel.SetGroups(_metadata.Groups);
                        LedTaskRepeatEveryViewModel = new LedTaskRepeatEveryViewModel(this);
                        break;
                    case LedTaskType.ByAnimals:
                        LedTaskAddAnimalsViewModel = new LedTaskAddAnimalsViewModel(this);
                        await LedTaskAddAnimalsViewModel.SetAnimals();
                        LedTaskRepeatDaysViewModel = new LedTaskRepeatDaysViewModel(this);
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps the duration limit matched to the blink speed (600 slow, otherwise 240). The null
        /// check covers blink changes made before the duration view model exists.
        /// </summary>
        private void BlinkSelectorViewModel_BlinkTypeChanged(object sender, EventArgs e)
        {
            if (LedBlinkDurationViewModel != null)
                LedBlinkDurationViewModel.MaxValue = BlinkSelectorViewModel.IsBlinkSlow ? 600 : 240;
        }

        /// <summary>
        /// Lists every LedTaskType value, cast to nullable to fit the select item type, with
        /// display text looked up in TextSource by the enum name, and selects the first one.
        /// </summary>
        private void SetTaskBy()
        {
            var types = new List<LedTaskType?>(Enum.GetValues(typeof(LedTaskType)).Cast<LedTaskType?>());
            TaskTypesItemsSource = SearchHelper.GetSelectItemsSource(types, s => TextSource[s.ToString()]);
            TaskTypeSelectedItem = TaskTypesItemsSource.FirstOrDefault();
        }

        /// <summary>
        /// Assigning the dialog view model is the only step here; the task is deleted only when the
        /// dialog invokes DeleteLedTask. A null Id is passed as 0.
        /// </summary>
        private void OnRemove()
        {
            DeleteDialogViewModel = new DeleteDialogViewModel(WorkingListType.Led, Id.GetValueOrDefault(), DeleteLedTask);
        }

        /// <summary>
        /// Clears any earlier error, then asks the data service to delete the task. On success the
        /// screen closes. On failure the screen stays open, and a message is shown only if the
        /// service returned one.
        /// </summary>
        private async Task DeleteLedTask(int ledTaskId)
        {
            try
            {
                IsLoading = true;
                ErrorMessage = string.Empty;
                var deleteResult = await AppServices.DataService.DeleteLedTask(ledTaskId);
                if (deleteResult.HasError)
                {
                    if (!string.IsNullOrEmpty(deleteResult.ErrorMessage))
                        ErrorMessage = ErrorHelper.SetError(deleteResult.ErrorMessage);
                }
                else
                {
                    await OnClose();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the screen stays open and the finally
                // block still clears the loading state.
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task OnClose()
        {
            await AppServices.NavigationService.CloseViewModel(this);
        }

        /// <summary>
        /// ViewMode decides between create and edit; any other mode returns early, and the finally
        /// block still resets IsLoading. Success hides the keyboard and closes the screen, while
        /// failure shows the service's error message.
        /// </summary>
        private async Task OnApply()
        {
            IsLoading = true;
            try
            {
                WebResult<LedWorkingListApiModel> result;
                switch (ViewMode)
                {
                    case ViewMode.New:
                        result = await CreateNewWorkingList();
                        break;
                    case ViewMode.Edit:
                        result = await SaveWorkingList();
                        break;
                    default:
                        return;
                }
                if (!result.HasError)
                {
                    AppServices.ApplicationProvider.HideKeyBoard();
                    await AppServices.NavigationService.CloseViewModel(this);
                }
                else
                {
                    ErrorMessage = ErrorHelper.SetError(result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the request or from building the model is logged here instead
                // of reaching the command.
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Sends the same model built for create, which carries Id, to the edit endpoint.
        /// </summary>
        private async Task<WebResult<LedWorkingListApiModel>> SaveWorkingList()
        {
            var workingList = CreateWorkingListApiModelByType();
            var result = await AppServices.DataService.EditLedTask(workingList);
            return result;
        }

        /// <summary>
        /// Reports "certain_group" when at least one group was picked and "all_groups" otherwise.
        /// The event is tracked before the request, so it is sent even if creation fails, and for
        /// by-animals tasks too, since create mode always builds the groups view model.
        /// </summary>
        private async Task<WebResult<LedWorkingListApiModel>> CreateNewWorkingList()
        {
            var analyticsData = LedTaskAddGroupsViewModel?.GroupsItems != null && LedTaskAddGroupsViewModel.GroupsItems.Any() ? "certain_group" : "all_groups";
            AppServices.AnalyticBizModelProvider.TrackEvent("led_lightning", "led_schedule_groups_use", analyticsData);
            var workingList = CreateWorkingListApiModelByType();
            var result = await AppServices.DataService.CreateNewLedTask(workingList);
            return result;
        }

        /// <summary>
        /// Builds the request body for the selected type; any other type returns null. A missing
        /// start time or start date is sent as its default value, and IsEnabled is always true.
        /// </summary>
        private LedWorkingListApiModel CreateWorkingListApiModelByType()
        {
            LedWorkingListApiModel workingList = null;
            switch (TaskTypeSelectedItem.Model)
            {
                case LedTaskType.ByReport:
                    // The by-report body. GroupIds is null when there is no groups view model or
                    // no list, and an empty list when no groups were picked.
                    workingList = new LedWorkingListApiByGroupsModel
                    {
                        Id = Id,
                        WeekDays = DaysOfWeek,
                        BlinkRate = BlinkSelectorViewModel.BlinkType,
                        GroupIds = LedTaskAddGroupsViewModel?.GroupsItems?.Select(grp => grp.Group.Id).ToList(),
                        IsEnabled = true,
                        StartTime = StartTime.GetValueOrDefault(),
                        ReportId = ReportSelectedItem.Model.Id,
                        IsQuickFilter = ReportFilterChecked,
                        Duration = LedBlinkDurationViewModel.Duration
                    };
                    break;
                case LedTaskType.ByAnimals:
                    workingList = new LedWorkingListApiByAnimalsModel
                    {
                        Id = Id,
                        BlinkRate = BlinkSelectorViewModel.BlinkType,
                        AnimalIds = LedTaskAddAnimalsViewModel?.AnimalItems?.Select(animal => animal.Item.EntityId.GetValueOrDefault()).ToList(),
                        IsEnabled = true,
                        RepeatDays = LedTaskRepeatDaysViewModel.WithRepetitions ? LedTaskRepeatDaysViewModel?.DaySelectedItem.Model.GetValueOrDefault() : 0,
                        Name = AnimalLedTaskName,
                        StartDate = StartDate.GetValueOrDefault(),
                        StartTime = StartTime.GetValueOrDefault(),
                        Duration = LedBlinkDurationViewModel.Duration
                    };
                    break;
            }
            return workingList;
        }
        /// <summary>
        /// A view-only user never gets Apply. ByReport needs a report, a start time and at least
        /// one day. ByAnimals needs a start time, a start date, a non-empty name and an animals
        /// view model that has items. Any other type leaves ShowApply unchanged.
        /// </summary>
        public void ValidateSave()
        {
            if (!IsViewOnlyUser)
            {
                switch (TaskTypeSelectedItem.Model)
                {
                    case LedTaskType.ByReport:
                        ShowApply = ReportSelectedItem?.Model != null && StartTime.HasValue && (DaysOfWeek != null && DaysOfWeek.Any());
                        break;
                    case LedTaskType.ByAnimals:
                        ShowApply = StartTime.HasValue && StartDate.HasValue && !string.IsNullOrEmpty(AnimalLedTaskName) && LedTaskAddAnimalsViewModel != null &&
                                    LedTaskAddAnimalsViewModel.HasAnimalItems;
                        break;
                }
            }
            else
            {
                ShowApply = false;
            }
        }
        /// <summary>
        /// A report without a quick filter clears and hides the filter controls. A report with one
        /// shows it, takes its label from TextSource by the filter code, and uses the filter's
        /// default as the checked state.
        /// </summary>
        private void SetReportFilter()
        {
            if (ReportSelectedItem == null)
                return;
            var reportTab = ReportSelectedItem.Model.QuickFilter;
            if (reportTab == null)
            {
                ReportFilterText = "";
                ReportFilterChecked = false;
                ReportFilterEnabled = false;
                ShowReportFilter = false;
            }
            else
            {
                ReportFilterText = TextSource[reportTab.Code];
                ReportFilterChecked = reportTab.DefaultValue;
                ReportFilterEnabled = true;
                ShowReportFilter = true;
            }
        }
        #endregion
    }
}
