/*
 * Edits the repeat part of a sorting task's schedule, which is held by the parent
 * ISortingTaskViewModel: a repeats-every week gap, days of the week and shifts.
 * SetRepeatEveryMetaData builds the week options, the seven day items and the shift items from the
 * current schedule, in that order. After that, property setters and the two click commands write
 * each user change straight into SortingTaskModel.Schedule and then call the parent's
 * ValidateSave. Turning WithRepetitions off goes through Clear, which resets the schedule to a
 * single run and unselects every day and shift item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.SortingGate.Wrappers;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public class SortingTaskRepeatEveryViewModel : BaseViewModel<InitParams>, ISortingTaskRepeatEveryViewModel, ITaskRepeatDaysViewModel
    {
        #region data members

        private readonly ISortingTaskViewModel _sortingTaskViewModel;

        private List<SortingShiftModel> _shifts;

        /// <summary>
        /// Id of the all-shifts entry that SetShifts puts at index 0 of ShiftsList; it is filtered
        /// out whenever ids are copied into Schedule.ShiftIds.
        /// </summary>
        public static readonly int ALL_SHIFTS_BUTTON_ID = -1;

        private bool _needToRefreshShitsItems;

        /// <summary>
        /// Set to true at the end of each SetShifts call, whether or not any shift items were
        /// added.
        /// </summary>
        public bool NeedToRefreshShitsItems
        {
            get => _needToRefreshShitsItems;
            set => SetProperty(ref _needToRefreshShitsItems, value);
        }

        private ObservableCollection<SelectItemModel<RepeatsEveryOption?>> _weeksItemsSource;

        public ObservableCollection<SelectItemModel<RepeatsEveryOption?>> WeeksItemsSource
        {
            get => _weeksItemsSource;
            set => SetProperty(ref _weeksItemsSource, value);
        }

        private SelectItemModel<RepeatsEveryOption?> _weekSelectedItem;

        public SelectItemModel<RepeatsEveryOption?> WeekSelectedItem
        {
            get => _weekSelectedItem;
            set
            {
                SetProperty(ref _weekSelectedItem, value);
                // The schedule is written only while repetitions are on and a real option is
                // chosen. When WithRepetitions is false, as when Clear goes through
                // SetSelectedWeek, a selection changes only the displayed choice and ValidateSave
                // is skipped.
                if (_weekSelectedItem?.Model != null && _weekSelectedItem.Model != RepeatsEveryOption.Null && WithRepetitions)
                {
                    // The option's numeric value is used directly as the week gap.
                    _sortingTaskViewModel.SortingTaskModel.Schedule.WeekGap = (int)_weekSelectedItem.Model;
                    _sortingTaskViewModel.SortingTaskModel.Schedule.Type = ScheduleTypeModel.Repeat;
                    _sortingTaskViewModel.ValidateSave();
                }
            }
        }

        private ObservableCollection<DayOfWeekWrapper<ITaskRepeatDaysViewModel>> _daysOfWeekList;

        public ObservableCollection<DayOfWeekWrapper<ITaskRepeatDaysViewModel>> DaysOfWeekList
        {
            get => _daysOfWeekList;
            set => SetProperty(ref _daysOfWeekList, value);
        }

        private ObservableCollection<ShiftWrapper<SortingTaskRepeatEveryViewModel>> _shiftsList;

        public ObservableCollection<ShiftWrapper<SortingTaskRepeatEveryViewModel>> ShiftsList
        {
            get => _shiftsList;
            set => SetProperty(ref _shiftsList, value);
        }

        private bool _disableRepetitions;

        public bool DisableRepetitions
        {
            get => _disableRepetitions;
            set => SetProperty(ref _disableRepetitions, value);
        }

        private bool _withRepetitions;

        public bool WithRepetitions
        {
            get => _withRepetitions;
            set
            {
                // When repetitions are locked, the incoming value is dropped and the current one
                // is applied again, so the schedule type and the steps below still run with the
                // unchanged state.
                if (DisableRepetitions)
                {
                    value = _withRepetitions;
                }

                _withRepetitions = value;
                RaisePropertyChanged(() => WithRepetitions);

                _sortingTaskViewModel.SortingTaskModel.Schedule.Type = _withRepetitions ? ScheduleTypeModel.Repeat : ScheduleTypeModel.Single;

                if (!_withRepetitions)
                {
                    // _withRepetitions is already false here, so when Clear calls SetSelectedWeek
                    // the gap of 0 agrees with it and this setter is not entered again.
                    Clear();
                }
                else
                {
                    // SetSelectedWeek reads a gap of 0 as no repetition, so turning repetitions on
                    // raises it to a one-week gap.
                    if (_sortingTaskViewModel.SortingTaskModel.Schedule.WeekGap == 0)
                    {
                        _sortingTaskViewModel.SortingTaskModel.Schedule.WeekGap = 1;
                    }

                    // With no shifts chosen yet, the task's single ShiftId is carried over by
                    // ticking its item and running the shift command, which adds the id to
                    // ShiftIds and updates the all-shifts entry. When this runs from
                    // SetSelectedWeek during SetRepeatEveryMetaData, ShiftsList is still empty, so
                    // no shift is picked then.
                    if (!_sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Any())
                    {
                        var selectedShift = ShiftsList.FirstOrDefault(s =>
                            s.Item != null && s.Item.ShiftId == _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftId);
                        if (selectedShift != null)
                        {
                            var shiftItem = selectedShift.Item;
                            shiftItem.IsSelected = true;
                            ClickOnShiftCommand.Execute(shiftItem);
                        }
                    }
                }
                _sortingTaskViewModel.ValidateSave();
            }
        }

        #endregion data members

        public SortingTaskRepeatEveryViewModel(ISortingTaskViewModel sortingTaskViewModel)
        {
            _sortingTaskViewModel = sortingTaskViewModel;

            DaysOfWeekList = new ObservableCollection<DayOfWeekWrapper<ITaskRepeatDaysViewModel>>();
            ShiftsList = new ObservableCollection<ShiftWrapper<SortingTaskRepeatEveryViewModel>>();
        }

        #region actions

        /// <summary>
        /// Order matters: SetWeeks may switch WithRepetitions before SetDays and SetShifts run.
        /// _shifts must be stored before any shift click because ClickOnShiftCommand reads it. Each
        /// call appends to DaysOfWeekList and ShiftsList without emptying them first.
        /// </summary>
        public void SetRepeatEveryMetaData(List<SortingShiftModel> shifts)
        {
            _shifts = shifts;
            SetWeeks();
            SetDays();
            SetShifts(shifts);
        }

        private void SetWeeks()
        {
            // Every enum value except Null becomes a choice, and its caption is looked up in
            // TextSource by the value's name.
            var repeateVerOptionsList = Enum.GetValues(typeof(RepeatsEveryOption))
                .Cast<RepeatsEveryOption?>()
                .Where(r => r != RepeatsEveryOption.Null)
                .ToList();

            WeeksItemsSource =
                new ObservableCollection<SelectItemModel<RepeatsEveryOption?>>(SearchHelper
                    .GetSelectItemsSource(repeateVerOptionsList,
                        s => TextSource[s.ToString()]));

            SetSelectedWeek();
        }

        public void SetSelectedWeek()
        {
            // WithRepetitions is derived from the stored gap, where any gap above 0 means repeat.
            // It is assigned only when it changes, so the setter's side effects do not rerun for
            // nothing.
            var withRepetitions = _sortingTaskViewModel.SortingTaskModel.Schedule.WeekGap > 0;
            if (_withRepetitions != withRepetitions)
            {
                WithRepetitions = withRepetitions;
            }
            // The gap is cast back to an option. When no listed option matches, for example a gap
            // of 0 after Clear, the first option is shown instead.
            var everyOption = (RepeatsEveryOption)_sortingTaskViewModel.SortingTaskModel.Schedule.WeekGap;
            var weekSelectedItem = WeeksItemsSource.FirstOrDefault(d =>
                d.Model.HasValue && d.Model.Value == everyOption);
            WeekSelectedItem = weekSelectedItem?.Model != null
                ? weekSelectedItem
                : WeeksItemsSource.FirstOrDefault();
        }

        private void SetDays()
        {
            // Items are indexed 0 to 6 as System.DayOfWeek values, where 0 is Sunday. Their
            // captions come from the keys DayOfWeek_Day1 to DayOfWeek_Day7.
            for (int i = 0; i < 7; i++)
            {
                var day = new DayOfWeekItem
                {
                    DayOfWeek = (DayOfWeek)i,
                    DayOfWeekText = TextSource[$"{"DayOfWeek_Day"}{(i + 1)}"]
                };

                DaysOfWeekList.Add(new DayOfWeekWrapper<ITaskRepeatDaysViewModel>(day, this));
            }

            // Schedule.DaysOfWeek holds 1-based numbers, so a stored 1 selects the Sunday item at
            // index 0 and a stored 7 selects the Saturday item at index 6. A number outside 1 to 7
            // throws.
            foreach (var day in _sortingTaskViewModel.SortingTaskModel.Schedule.DaysOfWeek)
            {
                DaysOfWeekList[day - 1].Item.IsSelected = true;
            }
        }

        private void SetShifts(List<SortingShiftModel> shifts)
        {
            // With a null or empty list no items are added, not even the all-shifts entry.
            if (shifts.IsNotNullOrEmpty())
            {
                // The chained assignment sets both the entry's IsSelected and
                // Schedule.SelectAllShifts to whether every given shift id is already in ShiftIds.
                var allShiftButton = new
                    ShiftWrapper<SortingTaskRepeatEveryViewModel>(
                        new ShiftItem
                        {
                            ShiftId = ALL_SHIFTS_BUTTON_ID,
                            IsSelected = _sortingTaskViewModel.SortingTaskModel.Schedule.SelectAllShifts = IsAllShiftsSelected(shifts),
                            Title = TextSource["SortingTask_AllShifts"] ?? ""
                        }, this);
                ShiftsList.Add(allShiftButton);

                foreach (var shift in shifts)
                {
                    var shiftItem =
                        new ShiftWrapper<SortingTaskRepeatEveryViewModel>(
                            new ShiftItem
                            {
                                ShiftId = shift.ShiftId,
                                IsSelected = _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Contains(shift.ShiftId),
                                Title = TextSource["SortingShift"] + " " + shift.Name
                            }, this);
                    ShiftsList.Add(shiftItem);
                }
            }

            NeedToRefreshShitsItems = true;
        }

        /// <summary>
        /// Intersect drops duplicates, so extra ids in ShiftIds do not count. For example, ShiftIds
        /// {1,2,3,9} against shifts 1, 2 and 3 gives 3 == 3, which is true. An empty shift list
        /// gives 0 == 0, which is also true.
        /// </summary>
        private bool IsAllShiftsSelected(List<SortingShiftModel> shifts) =>
            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Intersect(shifts.Select(s => s.ShiftId)).Count() ==
            shifts.Count();

        private void Clear()
        {
            _sortingTaskViewModel.SortingTaskModel.Schedule.Type = ScheduleTypeModel.Single;
            _sortingTaskViewModel.SortingTaskModel.Schedule.WeekGap = 0;
            _sortingTaskViewModel.SortingTaskModel.Schedule.DaysOfWeek.Clear();
            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Clear();

            // A single run needs a ShiftId. When none is set, the first shift id of the original
            // task model is taken.
            if (_sortingTaskViewModel.SortingTaskModel.Schedule.ShiftId == 0)
            {
                _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftId = _sortingTaskViewModel.OriginalSortingTaskModel.Schedule.ShiftIds.FirstOrDefault();
            }
            if(WeekSelectedItem!=null)
            {
                SetSelectedWeek();
            }
            // Only the UI items are unselected here, because the matching schedule lists were
            // already emptied above.
            foreach (var days in DaysOfWeekList)
            {
                days.Item.IsSelected = false;
            }
            foreach (var shifts in ShiftsList)
            {
                shifts.Item.IsSelected = false;
            }
        }

        #endregion actions

        #region commands

        private ICommand _clickOnDayOfWeekCommand;

        /// <summary>
        /// The bound item's IsSelected already holds its new state when the command runs. The day
        /// is stored 1-based (Sunday 1 to Saturday 7), the same numbering SetDays reads back.
        /// </summary>
        public ICommand ClickOnDayOfWeekCommand =>
            _clickOnDayOfWeekCommand = _clickOnDayOfWeekCommand ?? new
                MvxCommand<DayOfWeekItem>(DayOfWeekItem =>
                {
                    if (DayOfWeekItem.IsSelected)
                    {
                        _sortingTaskViewModel.SortingTaskModel.Schedule.DaysOfWeek.Add((int)DayOfWeekItem.DayOfWeek + 1);
                    }
                    else
                    {
                        _sortingTaskViewModel.SortingTaskModel.Schedule.DaysOfWeek.Remove((int)DayOfWeekItem.DayOfWeek + 1);
                    }
                    _sortingTaskViewModel.ValidateSave();
                });

        private ICommand _clickOnShiftCommand;

        /// <summary>
        /// As with days, IsSelected already reflects the click. ShiftsList[0] is taken to be the
        /// all-shifts entry, which SetShifts places first whenever it adds any items.
        /// </summary>
        public ICommand ClickOnShiftCommand =>
            _clickOnShiftCommand = _clickOnShiftCommand ?? new
                MvxCommand<ShiftItem>(ShiftItem =>
                {
                    if (ShiftItem.IsSelected)
                    {
                        if (ShiftItem.ShiftId == ALL_SHIFTS_BUTTON_ID)
                        {
                            ShiftsList.ForEach(i => { i.Item.IsSelected = true; });
                            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Clear();
                            // Every id in ShiftsList is copied, except ALL_SHIFTS_BUTTON_ID.
                            // SelectAllShifts is set on this path.
                            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.AddRange(ShiftsList.Select(i => i.Item.ShiftId).Where(id => id != ALL_SHIFTS_BUTTON_ID).ToList());
                            _sortingTaskViewModel.SortingTaskModel.Schedule.SelectAllShifts = true;
                        }
                        else
                        {
                            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Add(ShiftItem.ShiftId);
                            // After one id is added, the all-shifts entry is checked again against
                            // _shifts, so picking the last missing shift ticks it automatically.
                            ShiftsList[0].Item.IsSelected = IsAllShiftsSelected(_shifts);
                            _sortingTaskViewModel.SortingTaskModel.Schedule.SelectAllShifts = ShiftsList[0].Item.IsSelected;
                        }
                    }
                    else
                    {
                        // Unticking the all-shifts entry empties the whole selection.
                        if (ShiftItem.ShiftId == ALL_SHIFTS_BUTTON_ID)
                        {
                            ShiftsList.ForEach(i => { i.Item.IsSelected = false; });
                            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Clear();
                            _sortingTaskViewModel.SortingTaskModel.Schedule.SelectAllShifts = false;
                        }
                        else
                        {
                            // Unticking any one shift means not all shifts are selected, so the
                            // all-shifts entry and flag are cleared before the id is removed.
                            ShiftsList[0].Item.IsSelected = false;
                            _sortingTaskViewModel.SortingTaskModel.Schedule.SelectAllShifts = false;
                            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Remove(ShiftItem.ShiftId);
                        }
                    }
                    _sortingTaskViewModel.ValidateSave();
                });

        #endregion commands
    }
}
