/*
 * Screen for creating a task whose type is not yet fixed. Initialize seeds the model's schedule
 * with the navigation shift, a Single schedule type and the shift date before the inherited load.
 * SetMetaData fills every sub view model and the task-type picker. The picker starts on a
 * placeholder with no type, and while it is selected ValidateSave keeps save disabled. Picking a
 * real type resets the model when an earlier selection existed, chooses the matching validator and
 * updates group texts. Save goes through CreateSortingTask and records an analytics label built
 * from the type and its repetition settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask
{
    public class NewSortingTaskViewModel : BaseSortingTaskViewModel
    {
        private List<SelectItemModel<SchedulerTaskType?>> _taskTypesItemsSource;
        public List<SelectItemModel<SchedulerTaskType?>> TaskTypesItemsSource
        {
            get { return _taskTypesItemsSource; }
            set { SetProperty(ref _taskTypesItemsSource, value); }
        }

        private SelectItemModel<SchedulerTaskType?> _taskTypeSelectedItem;
        /// <summary>
        /// Bound to the task-type picker; its setter resets and revalidates the form.
        /// </summary>
        public SelectItemModel<SchedulerTaskType?> TaskTypeSelectedItem
        {
            get { return _taskTypeSelectedItem; }
            set
            {
                // Clear runs only when a previous selection exists, so the first assignment from
                // SetSortBy does not wipe the seeded model. It runs before the new value is
                // stored, even when the same item is assigned again.
                if (_taskTypeSelectedItem != null)
                {
                    Clear();
                }

                SetProperty(ref _taskTypeSelectedItem, value);

                // True for any real type; false for the placeholder, whose Model is null.
                var valueIsNotzero = _taskTypeSelectedItem?.Model != null;

                IsTaskTypeSelected = valueIsNotzero;
                // Selecting the placeholder sets the model's Type back to null.
                SortingTaskModel.Type = TaskTypeSelectedItem?.Model;
                if (valueIsNotzero)
                {
                    var taskType = _taskTypeSelectedItem?.Model ?? 0;
                    // The validator is chosen per type, so each type's save rules apply only after
                    // a type is picked.
                    SortingTaskValidator = SortingTaskBaseValidator.CreateValidator(taskType);
                    SortingTaskAddGroupsViewModel?.SetTexts(taskType);
                }
                // On the initial placeholder selection, ValidateSave returns before the validator
                // is reached.
                ValidateSave();
            }
        }

        private bool _isTaskTypeSelected;
        public bool IsTaskTypeSelected
        {
            get { return _isTaskTypeSelected; }
            set { SetProperty(ref _isTaskTypeSelected, value); }
        }

        #region Date

        public ISortingTaskDateViewModel SortingTaskDateViewModel { get; set; }

        #endregion

        #region Shift

        public ISortingTaskShiftViewModel SortingTaskShiftViewModel { get; set; }

        #endregion

        #region Add Animals

        public ISortingTaskAddAnimalsViewModel SortingTaskAddAnimalsViewModel { get; set; }

        #endregion

        #region Add Groups

        public ISortingTaskAddGroupsViewModel SortingTaskAddGroupsViewModel { get; set; }

        #endregion

        #region Days

        public ISortingTaskDaysViewModel SortingTaskDaysViewModel { get; set; }

        #endregion

        #region Report

        public ISortingTaskSelectReportViewModel SortingTaskSelectReportViewModel { get; set; }

        #endregion

        public ISortingTaskTitleViewModel SortingTaskTitleViewModel { get; set; }

        public ISortingTaskRepeatEveryViewModel SortingTaskRepeatEveryViewModel { get; set; }

        public NewSortingTaskViewModel()
        {
            SortingTaskShiftViewModel = new SortingTaskShiftViewModel(this);
            // The date view model receives the shift view model, so the shift must be created
            // first.
            SortingTaskDateViewModel = new SortingTaskDateViewModel(this, SortingTaskShiftViewModel);
            SortingTaskTitleViewModel = new SortingTaskTitleViewModel(this);

            SortingTaskAddAnimalsViewModel = new SortingTaskAddAnimalsViewModel(this);
            SortingTaskAddGroupsViewModel = new SortingTaskAddGroupsViewModel(this);
            SortingTaskDaysViewModel = new SortingTaskDaysViewModel(this);
            SortingTaskSelectReportViewModel = new SortingTaskSelectReportViewModel(this);
            SortingTaskRepeatEveryViewModel = new SortingTaskRepeatEveryViewModel(this);
        }

        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;
                // These values are written before base.Initialize. If that call loads data, the
                // loaded model replaces them, and the base keeps the Title set here because it is
                // no longer empty.
                SortingTaskModel.Schedule.ShiftId = NavigationParameter.ShiftId;
                SortingTaskModel.Schedule.Type = ScheduleTypeModel.Single;
                SortingTaskModel.Date = NavigationParameter.ShiftDate;
                // Dates before the server's current time cannot be chosen.
                SortingTaskDateViewModel.MinDate = SchedulerHelper.GetServerNowTime();
                Title = NavigationParameter.TaskName;
                ShiftTitle = NavigationParameter.ShiftTitle;
                HeaderColor = NavigationParameter.TintColor;
                await base.Initialize();
                await SetMetaData();
                await CloneOriginalEntity();
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public override async Task SetMetaData()
        {
            await base.SetMetaData();
            // The shift list is offered only when navigation supplied no shift title.
            if (ShiftTitle == null)
            {
                SortingTaskShiftViewModel.SetTaskShifts(SortingGateMetadata?.Shifts);
            }
            // Copies the model's date into the date view model.
            SortingTaskDateViewModel.TaskDate = SortingTaskModel.Date;
            SetSortBy();
            // These awaited setups finish before the day, report and repeat options are applied.
            await SortingTaskAddAnimalsViewModel.SetAnimals();
            await SortingTaskAddGroupsViewModel.SetGroups();
            SortingTaskDaysViewModel.SetRepeatForMetaData(SortingGateMetadata?.Shifts);
            SortingTaskSelectReportViewModel.SetReports(SortingGateMetadata?.Reports);
            // SetReports fills the list before SetReport selects from it.
            SortingTaskSelectReportViewModel.SetReport();
            SortingTaskRepeatEveryViewModel.SetRepeatEveryMetaData(SortingGateMetadata?.Shifts);
        }

        private void SetSortBy()
        {
            // Every SchedulerTaskType except Null becomes an option, as nullable values so the
            // placeholder can carry null. If the enum held only Null, Animals and Groups, the list
            // would be [SortBy, Animals, Groups].
            var sortByOptions = Enum.GetValues(typeof(SchedulerTaskType)).Cast<SchedulerTaskType?>().Where(r => r != SchedulerTaskType.Null).ToList();
            // Option captions are looked up in TextSource by the enum name.
            TaskTypesItemsSource = SearchHelper.GetSelectItemsSource(sortByOptions, s => TextSource[s.ToString()]);
            TaskTypesItemsSource.Insert(0, new SelectItemModel<SchedulerTaskType?> { Caption = TextSource["SortBy"] });
            // Selects the placeholder at index 0, which leaves IsTaskTypeSelected false.
            TaskTypeSelectedItem = TaskTypesItemsSource.FirstOrDefault();
        }

        public override async Task OnSaveCommand()
        {
            try
            {
                IsLoading = true;
                // Creates instead of saving; the screen closes only on a result without error.
                var result = await AppServices.DataService.CreateSortingTask(GetSortingTaskModelForSaveOrCreate());
                if (!result.HasError)
                {
                    AppServices.ApplicationProvider.HideKeyBoard();
                    await AppServices.NavigationService.CloseViewModel<SchedulerTaskModel>(this);
                }

                var analyticString = string.Empty;
                switch (SortingTaskModel?.Type)
                {
                    case SchedulerTaskType.Animals:
                        // The ?? binds tighter than ?:. With repetitions on and a selected day
                        // model of 3 the label is sort_animal_3_days; with no selected day it is
                        // sort_animal_1_days; with repetitions off it is always 1.
                        var repeatForValue = SortingTaskDaysViewModel.WithRepetitions ? (int?)SortingTaskDaysViewModel.DaySelectedItem?.Model ?? 1 : 1;
                        analyticString = $"sort_animal_{repeatForValue}_days";
                        break;
                    case SchedulerTaskType.Report:
                        analyticString = SortingTaskRepeatEveryViewModel.WithRepetitions ? "sort_report_periodic" : "sort_report_onetime";
                        break;
                    case SchedulerTaskType.UnidentifiedAnimals:
                        analyticString = SortingTaskRepeatEveryViewModel.WithRepetitions ? "sort_undefined_periodic" : "sort_undefined_onetime";
                        break;
                    case SchedulerTaskType.Groups:
                        analyticString = SortingTaskRepeatEveryViewModel.WithRepetitions ? "sort_groups_periodic" : "sort_groups_onetime";
                        break;
                    default:
                        // An unmatched type, including a null Type, is logged and returns without
                        // tracking; finally still resets IsLoading.
                        AppServices.LogService.LogInfoAndBreak($"Missing SchedulerTask Type Analytics {SortingTaskModel?.Type}");
                        return;
                }
                AppServices.AnalyticBizModelProvider.TrackEvent("sort_gate", "schedule_task", analyticString);
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public override void ValidateSave()
        {
            // Without a real task type, save stays disabled whatever the validator would say.
            if (!IsTaskTypeSelected)
            {
                IsSaveCommandEnabeld = false;    
                return;
            }
            IsSaveCommandEnabeld = SortingTaskValidator.IsValidate(SortingTaskModel, OriginalSortingTaskModel);
        }

        private void Clear()
        {
            // Starts a fresh model that keeps only the current shift id (0 when none) and a Single
            // schedule type.
            SortingTaskModel = new SortingTaskModel { Schedule = new ScheduleModel { ShiftId = SortingTaskModel?.Schedule?.ShiftId ?? 0, Type = ScheduleTypeModel.Single } };
            if (SortingTaskDateViewModel.TaskDate.HasValue)
            {
                // The date view model's date is converted to local time before being stored on the
                // new model.
                SortingTaskModel.Date = SortingTaskDateViewModel.TaskDate.Value.ToLocalTime();
            }
            SortingTaskPenViewModel.SetSelectedPen();
            SortingTaskTitleViewModel.Title = null;
            SortingTaskDaysViewModel.SetSelectedDay();
            SortingTaskSelectReportViewModel.ReportSelectedItem = null;
            SortingTaskRepeatEveryViewModel.SetSelectedWeek();
            SortingTaskDaysViewModel.WithRepetitions = false;
            SortingTaskRepeatEveryViewModel.WithRepetitions = false;
            SortingTaskAddAnimalsViewModel.Clear();
            SortingTaskAddGroupsViewModel.Clear();
        }
    }
}
