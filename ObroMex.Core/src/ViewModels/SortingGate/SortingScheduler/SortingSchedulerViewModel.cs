/*
 * Drives the weekly sorting scheduler calendar. It loads one week of shifts from the data service,
 * turns every shift-day into a calendar appointment keyed by a new Guid, and reacts to taps on
 * those appointments. Week navigation is tracked as an offset in _relativeWeek, which
 * GetWeeklyAppointmentsByDate moves by one step per call depending on how the requested date
 * compares with FirstDateOfWeek. A tap on a cell either opens a ShiftDialogViewModel with the
 * cell's tasks or, for an empty shift that is not past, goes straight to creating a new task.
 * Search entities loaded at start supply group names to the dialog.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using ObroMex.Core.Constants;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.ViewModels.SortingGate.SortingTask;

namespace ObroMex.Core.ViewModels.SortingGate.SortingScheduler
{
    public partial class SortingSchedulerViewModel : BaseViewModel<InitParams>
    {
        /// <summary>
        /// StartDate of the first week that loaded successfully; later weeks are compared with it
        /// to set NotInCurrent.
        /// </summary>
        DateTime? _originalDate;
        /// <summary>
        /// Week offset sent to the server. It is 0 when no week navigation has happened, and each
        /// navigation step adds or subtracts one.
        /// </summary>
        int _relativeWeek;
        /// <summary>
        /// Search entities loaded in Initialize; they stay null if that load fails, and
        /// GetGroupName then returns null.
        /// </summary>
        List<Models.Search.SearchEntity> _entities;
        public readonly int MaxTasksInAppointment = 6;
        public int FirstDayOfWeek { get; private set; }

        SchedulerModel _schedulerModel;
        public SchedulerModel SchedulerModel
        {
            get => _schedulerModel;
            set => SetProperty(ref _schedulerModel, value);
        }

        bool _hasData;
        public bool HasData
        {
            get => _hasData;
            set => SetProperty(ref _hasData, value);
        }

        /// <summary>
        /// NotInCurrent and ReloadAppointments use setters that raise PropertyChanged on every
        /// assignment, so setting true again still notifies the view.
        /// </summary>
        bool _notInCurrent;
        public bool NotInCurrent
        {
            get => _notInCurrent;
            set
            {
                _notInCurrent = value;
                RaisePropertyChanged(() => NotInCurrent);
            }
        }

        bool _reloadAppointments;
        public bool ReloadAppointments
        {
            get => _reloadAppointments;
            set
            {
                _reloadAppointments = value;
                RaisePropertyChanged(() => ReloadAppointments);
            }
        }

        string _dateTitle;
        public string DateTitle
        {
            get => _dateTitle;
            set => SetProperty(ref _dateTitle, value);
        }

        DateTime? _firstDateOfWeek;
        /// <summary>
        /// Setting a date also rebuilds DateTitle as the full month name and year in the user's
        /// messaging language; setting null clears it.
        /// </summary>
        public DateTime? FirstDateOfWeek
        {
            get => _firstDateOfWeek;
            set
            {
                _firstDateOfWeek = value;
                if (_firstDateOfWeek.HasValue)
                {
                    var cultureInfo = new CultureInfo(AppServices.LoginService.LoginData.User.MessagingLanguage);
                    DateTitle = _firstDateOfWeek.Value.ToString("MMMM yyyy", cultureInfo);
                }
                else
                {
                    DateTitle = String.Empty;
                }
            }
        }

        public string Language2DigitCode { get => AppServices.LocalizationService.GetTwoDigitOfUserLanguageCode(); }

        Dictionary<Guid, SortingSchedulerCustomAppointment> _sortingSchedulerCustomAppointments;
        public Dictionary<Guid, SortingSchedulerCustomAppointment> SortingSchedulerCustomAppointments
        {
            get => _sortingSchedulerCustomAppointments;
            set => SetProperty(ref _sortingSchedulerCustomAppointments, value);
        }

        ShiftDialogViewModel _sortingShiftViewModel;
        public ShiftDialogViewModel SortingShiftViewModel
        {
            get => _sortingShiftViewModel;
            set => SetProperty(ref _sortingShiftViewModel, value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // With a null date and FirstDateOfWeek still null, this loads offset 0 and skips the
            // title and reload steps.
            await GetWeeklyAppointmentsByDate(null);

            var entitiesResult = await AppServices.DataService.GetSearchEntities();
            if (entitiesResult.SucessWithData)
            {
                _entities = entitiesResult.Data.Result;
            }

            // HasData is set only here, after the first load; later loads raise ReloadAppointments
            // only once it is true.
            HasData = SchedulerModel != null;
        }

        /// <summary>
        /// Builds the appointments on a worker thread, one per day of each shift, and passes the
        /// shift's position in Shifts as shiftIndex. Keys are new Guids on every call, so keys from
        /// an earlier week never match the current dictionary.
        /// </summary>
        private Task<Dictionary<Guid, SortingSchedulerCustomAppointment>> GetShedulerAppointments(SchedulerModel schedulerData)
        {
            return Task.Run(() =>
            {
                var tempAppointments = new Dictionary<Guid, SortingSchedulerCustomAppointment>();
                foreach (var shift in schedulerData.Shifts)
                {
                    var shiftIndex = schedulerData.Shifts.IndexOf(shift);
                    foreach (var day in shift.SchedulerDays)
                    {
                        var newCustomAppointmentToAdd = SchedulerHelper.CreateCustomAppointment(shift, shiftIndex, day);
                        tempAppointments.Add(Guid.NewGuid(), newCustomAppointmentToAdd);
                    }
                }
                return tempAppointments;
            });
        }

        public override void OnNavigateTo()
        {
            base.OnNavigateTo();
            Title = TextSource["Menu_SortingScheduler"];
            AppServices.AnalyticBizModelProvider.TrackView("sorting_scheduler");
        }

        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();
            Title = string.Empty;
            SortingShiftViewModel = null;
        }

        public async Task GetWeeklyAppointmentsByDate(DateTime? dateTime)
        {
            try
            {
                IsLoading = true;
                // Registers a retry that repeats this call with the same date if a network error
                // is reported; it is unregistered in finally.
                RegisterForNetWorkError(async () => await GetWeeklyAppointmentsByDate(dateTime));

                // Moves the offset by exactly one week per call, whatever the distance to
                // dateTime. Example: a dateTime seven days after FirstDateOfWeek gives an
                // increment. An equal or null dateTime leaves the offset unchanged because lifted
                // comparisons with null are false.
                if (FirstDateOfWeek == null)
                {
                    Interlocked.Exchange(ref _relativeWeek, 0);
                }
                else if (FirstDateOfWeek.Value < dateTime)
                {
                    Interlocked.Increment(ref _relativeWeek);
                }
                else if (FirstDateOfWeek.Value > dateTime)
                {
                    Interlocked.Decrement(ref _relativeWeek);
                }

                // On an error or empty data, the previous SchedulerModel and appointments stay in
                // place and the user sees a generic error.
                var schedulerDataResult = await AppServices.DataService.GetSortingGateSchedulerData(_relativeWeek);
                if (schedulerDataResult.HasError || !schedulerDataResult.HasData)
                {
                    AppServices.LogService.Error("API", schedulerDataResult.ErrorMessage);
                    AppServices.NotifyUserProvider.ShowError(TextSource["General_Failed"],
                        TextSource["General_InternalServerError"]);
                }
                else
                {
                    SchedulerModel = schedulerDataResult.Data;
                    SortingSchedulerCustomAppointments = await GetShedulerAppointments(SchedulerModel);
                    FirstDayOfWeek = SchedulerHelper.GetCalendarFirstDayOfTheWeek(SchedulerModel);

                    // Only the first successful load records the original week start.
                    if (_originalDate == null)
                    {
                        _originalDate = SchedulerModel.StartDate;
                    }
                }

                // FirstDateOfWeek is assigned even when the load failed, so a retry with the same
                // date finds the two equal and leaves the offset as it is.
                if (dateTime != null)
                {
                    FirstDateOfWeek = dateTime;

                    if (_originalDate != null)
                    {
                        // True when the shown week is not the first week loaded; only the calendar
                        // dates are compared.
                        NotInCurrent = FirstDateOfWeek.Value.Date != _originalDate.Value.Date;
                    }

                    if (HasData)
                    {
                        // Tells the view to redraw the appointments; this is skipped until
                        // Initialize has set HasData.
                        ReloadAppointments = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so callers never see a failure; finally
                // still clears the loading state.
                AppServices.LogService.Error("ERROR", ex.ToString());
            }
            finally
            {
                UnRegisterForNetWorkError();
                IsLoading = false;
            }
        }

        /// <summary>
        /// Returns to the base week by clearing the title and zeroing the offset, so the next load
        /// requests offset 0.
        /// </summary>
        public void ResetDate()
        {
            FirstDateOfWeek = null;
            Interlocked.Exchange(ref _relativeWeek, 0);
        }

        #region Command
        ICommand _clickOnCellCommand;
        public ICommand ClickOnCellCommand => _clickOnCellCommand ?? (_clickOnCellCommand =
            new MvxAsyncCommand<Guid>(OnClickOnCellCommand));

        /// <summary>
        /// The index is a Guid key from GetShedulerAppointments; a key from an earlier week's
        /// dictionary is logged and ignored.
        /// </summary>
        private async Task OnClickOnCellCommand(Guid index)
        {
            if (SortingSchedulerCustomAppointments == null || !SortingSchedulerCustomAppointments.ContainsKey(index))
            {
                AppServices.LogService.Warn("ALERT", $"Missing dictionary key {index}");
                return;
            }

            var cell = SortingSchedulerCustomAppointments[index];
            var isPastShift = SchedulerHelper.IsPastShift(cell);

            // An empty cell opens the new-task flow only for a shift that is not past, and a past
            // empty cell does nothing. A cell with tasks always opens the dialog, past or not.
            if (cell.SortingTasks.IsNullOrEmpty())
            {
                if (!isPastShift)
                {
                    await OnNavigateToSortingTaskViewCommand(cell);
                }
            }
            else
            {
                await OpenDialog(cell, isPastShift);
            }
        }

        /// <summary>
        /// Loads the cell's tasks from the server and shows them in the shift dialog; on a failed
        /// load the dialog is not opened.
        /// </summary>
        private async Task OpenDialog(SortingSchedulerCustomAppointment cell, bool isPastShift)
        {
            // Fetches full task details by id. The dialog gets the cell's scheduler models for
            // names, colors and icons, and gets these fetched tasks as GroupedTasks.
            var tasksResult = await AppServices.DataService.GetSortingTasks(cell.SortingTasks.Select(t => t.Id.ToString()).ToList());
            if (!tasksResult.SucessWithData)
            {
                return;
            }

            var dialog = new ShiftDialogViewModel(cell.SortingTasks, GetGroupName)
            {
                ShiftId = cell.ShiftId,
                ShiftDate = cell.ShiftDate,
                CurrentDate = SchedulerModel.CurrentDate,
                IsPastShift = isPastShift,
                Title = cell.ShiftName,
                GroupedTasks = new System.Collections.ObjectModel.ObservableCollection<SortingTaskModel>(tasksResult.Data.Tasks ?? new List<SortingTaskModel>())
            };
            // Initialize must run before the dialog is published because it fills task names and
            // text from GroupedTasks; assigning SortingShiftViewModel is what lets the view show
            // the dialog.
            await dialog.Initialize();
            SortingShiftViewModel = dialog;
        }

        private string GetGroupName(int id)
        {
            // Returns null when the entities were not loaded or no group entity has this id.
            return _entities?.FirstOrDefault(entity => entity.EntityType == EntityTypes.Group && entity.EntityId == id)?.DisplayTitle;
        }

        private async Task OnNavigateToSortingTaskViewCommand(SortingSchedulerCustomAppointment appointment)
        {
            // View-only users cannot create tasks.
            if (IsViewOnlyUser)
            {
                return;
            }

            // Passes a null title, unlike the dialog's new-task command, which passes the shift
            // name.
            var newSchedulerTask = SchedulerHelper.CreateNewSchedulerTask(appointment.ShiftId, appointment.ShiftDate, null,
                SchedulerModel.CurrentDate);
            await AppServices.NavigationService.NavigateToView<NewSortingTaskViewModel, SchedulerTaskModel>(newSchedulerTask);
        }
        #endregion

        public bool IfCurrentAppointment(DateTime shiftStartDateTime, DateTime shiftEndDateTime)
        {
            // True only when the helper classifies the interval as the current shift.
            return SchedulerHelper.GetShiftTimeType(shiftStartDateTime, shiftEndDateTime) == ShiftTimeType.Current;
        }
    }
}
