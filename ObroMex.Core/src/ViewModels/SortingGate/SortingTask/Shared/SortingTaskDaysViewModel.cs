/*
 * Two view models edit parts of a sorting task held by a parent ISortingTaskViewModel. Each user
 * choice is written straight into SortingTaskModel, and then ValidateSave is called. The days
 * model builds a repeat-period list from RepeatsForOption and a row of shift toggles headed by an
 * "all shifts" entry. SetRepeatForMetaData must run before ClickOnShiftCommand is used, because
 * the command reads _shifts and expects ShiftsList[0] to be the all-shifts entry. The pen model
 * builds a pen list with a hint entry at the front and picks a starting pen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.SortingGate.Wrappers;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public class SortingTaskDaysViewModel : BaseViewModel<InitParams>, ISortingTaskDaysViewModel
    {
        /// <summary>
        /// Shift list last passed to SetRepeatForMetaData; used to recompute the all-shifts toggle
        /// after a single shift is selected.
        /// </summary>
        List<SortingShiftModel> _shifts;
        private readonly ISortingTaskViewModel _sortingTaskViewModel;

        /// <summary>
        /// Id of the synthetic all-shifts toggle, kept apart from real shift ids.
        /// </summary>
        public static readonly int ALL_SHIFTS_BUTTON_ID = -1;

        #region needToRefreshShitsItems

        bool _needToRefreshShitsItems;
        /// <summary>
        /// Set to true at the end of every SetShifts call, even when no toggles were added; nothing
        /// here sets it back.
        /// </summary>
        public bool NeedToRefreshShitsItems
        {
            get => _needToRefreshShitsItems;
            set => SetProperty(ref _needToRefreshShitsItems, value);
        }

        #endregion

        #region disableRepetitions

        bool _disableRepetitions;

        public bool DisableRepetitions
        {
            get => _disableRepetitions;
            set => SetProperty(ref _disableRepetitions, value);
        }

        #endregion

        #region withRepetitions

        private bool _withRepetitions;
        public bool WithRepetitions
        {
            get => _withRepetitions;
            set
            {
                // While DisableRepetitions is true, the incoming value is dropped and the current
                // one is applied again. The rest of the setter still runs, so the schedule is
                // re-synced and ValidateSave is called.
                if (DisableRepetitions)
                {
                    value = _withRepetitions;
                }
                _withRepetitions = value;
                RaisePropertyChanged(nameof(WithRepetitions));

                // Keeps the schedule's flag and Type in step: true gives Repeat, false gives
                // Single.
                _sortingTaskViewModel.SortingTaskModel.Schedule.WithRepetitions = _withRepetitions;
                _sortingTaskViewModel.SortingTaskModel.Schedule.Type = _withRepetitions ? ScheduleTypeModel.Repeat
                    : ScheduleTypeModel.Single;


                //if it was cleared, and we select reps
                if (_withRepetitions)
                {
                    // When repetitions turn on with no ShiftIds but a single ShiftId set, that
                    // shift's toggle is turned on and sent through the command, so ShiftIds
                    // receives it. If no toggle matches, nothing changes.
                    if (!_sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Any()
                        && _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftId != -1)
                    {
                        var item = ShiftsList.Where(i => i.Item.ShiftId == _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftId).FirstOrDefault();
                        if (item != null)
                        {
                            item.Item.IsSelected = true;
                            ClickOnShiftCommand.Execute(item.Item);
                        }
                    }
                }
                else
                {
                    // Turning repetitions off deselects every shift in both the schedule and the
                    // toggles; SelectAllShifts is left as it was.
                    Clear();
                }

                _sortingTaskViewModel.ValidateSave();

            }
        }

        #endregion

        #region DaySelectedItem

        ObservableCollection<SelectItemModel<RepeatsForOption?>> _daysItemsSource;
        public ObservableCollection<SelectItemModel<RepeatsForOption?>> DaysItemsSource
        {
            get => _daysItemsSource;
            set => SetProperty(ref _daysItemsSource, value);
        }

        SelectItemModel<RepeatsForOption?> _daySelectedItem;
        public SelectItemModel<RepeatsForOption?> DaySelectedItem
        {
            get => _daySelectedItem;
            set
            {
                SetProperty(ref _daySelectedItem, value);

                // A null selection, or an item without a Model, leaves the schedule untouched.
                if (_daySelectedItem != null && _daySelectedItem.Model != null)

                {
                    // RepeatDays stores the enum's integer value, which SetSelectedDay later
                    // matches back to a list item.
                    _sortingTaskViewModel.SortingTaskModel.Schedule.RepeatDays = (int)_daySelectedItem?.Model;

                    // Type is Repeat only when the option is not Null and repetitions are on; with
                    // WithRepetitions false, any day gives Single.
                    _sortingTaskViewModel.SortingTaskModel.Schedule.Type = (_daySelectedItem?.Model != RepeatsForOption.Null && _withRepetitions)
                        ? ScheduleTypeModel.Repeat
                        : ScheduleTypeModel.Single;

                    //shift can be turned on only if with repetition is true
                    _sortingTaskViewModel.SortingTaskModel.Schedule.WithRepetitions = _withRepetitions;

                    _sortingTaskViewModel.ValidateSave();
                }
            }
        }

        #endregion

        #region ShiftsList


        ObservableCollection<ShiftWrapper<SortingTaskDaysViewModel>> _shiftsList;
        public ObservableCollection<ShiftWrapper<SortingTaskDaysViewModel>> ShiftsList
        {
            get => _shiftsList;
            set => SetProperty(ref _shiftsList, value);
        }

        #endregion

        public SortingTaskDaysViewModel(ISortingTaskViewModel sortingTaskViewModel)
        {
            _sortingTaskViewModel = sortingTaskViewModel;
            ShiftsList = new ObservableCollection<ShiftWrapper<SortingTaskDaysViewModel>>();
        }

        public void SetDays()
        {
            // The Null option is never offered; each caption is looked up in TextSource by the
            // enum member's name.
            var list = Enum.GetValues(typeof(RepeatsForOption)).Cast<RepeatsForOption?>()
                .Where(r => r != RepeatsForOption.Null)
                .ToList();

            DaysItemsSource = new ObservableCollection<SelectItemModel<RepeatsForOption?>>(
                SearchHelper.GetSelectItemsSource(list, s => TextSource[s.ToString()]));

            // Runs after DaysItemsSource is assigned, because SetSelectedDay searches that
            // collection.
            SetSelectedDay();
        }

        public void SetShifts(List<SortingShiftModel> shifts)
        {
            // With null or empty shifts no toggles are added, not even the all-shifts one.
            if (shifts.IsNotNullOrEmpty())
            {
                // The all-shifts entry goes in first, at index 0, where the command reads it. Its
                // starting state is also assigned to Schedule.SelectAllShifts in the same
                // expression.
                ShiftsList.Add(new ShiftWrapper<SortingTaskDaysViewModel>(new ShiftItem()
                {
                    ShiftId = ALL_SHIFTS_BUTTON_ID,
                    IsSelected = _sortingTaskViewModel.SortingTaskModel.Schedule.SelectAllShifts = IsAllShiftsSelected(shifts),
                    Title = TextSource["SortingTask_AllShifts"] ?? ""
                }, this));

                foreach (var item in shifts)
                {
                    // A shift starts selected when its id is already in ShiftIds.
                    ShiftsList.Add(new ShiftWrapper<SortingTaskDaysViewModel>(new ShiftItem()
                    {
                        ShiftId = item.ShiftId,
                        IsSelected = _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Contains(item.ShiftId),
                        Title = TextSource["SortingShift"] + " " + item.Name
                    }, this));
                }
            }
            NeedToRefreshShitsItems = true;
        }

        public void SetRepeatForMetaData(List<SortingShiftModel> shifts)
        {
            // Stored before SetShifts so the command can later compare against the same list.
            _shifts = shifts;
            SetDays();
            SetShifts(shifts);
        }

        ICommand _clickOnShiftCommand;
        public ICommand ClickOnShiftCommand {
            get {
                // Built once and cached. IsSelected on the passed item is taken as the state to
                // apply.
                _clickOnShiftCommand = _clickOnShiftCommand ?? new MvxCommand<ShiftItem>(ShiftItem =>
                {
                    if (ShiftItem.IsSelected)
                    {
                        if (ShiftItem.ShiftId == ALL_SHIFTS_BUTTON_ID)
                        {
                            //select all
                            ShiftsList.ForEach(i => i.Item.IsSelected = true);
                            // Replaces ShiftIds with every toggle's id, including
                            // ALL_SHIFTS_BUTTON_ID; with shifts 3 and 5 this gives {-1, 3, 5}.
                            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Clear();
                            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.AddRange(ShiftsList.Select(i => i.Item.ShiftId).ToList());
                            _sortingTaskViewModel.SortingTaskModel.Schedule.SelectAllShifts = true;
                        }
                        else
                        {
                            // With shifts 3 and 5 and ShiftIds {3}, selecting 5 makes the
                            // intersection count 2 equal the shift count 2, so the all-shifts
                            // toggle turns on.
                            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Add(ShiftItem.ShiftId);
                            ShiftsList[0].Item.IsSelected = IsAllShiftsSelected(_shifts);
                            _sortingTaskViewModel.SortingTaskModel.Schedule.SelectAllShifts = ShiftsList[0].Item.IsSelected;
                        }
                    }
                    else
                    {
                        if (ShiftItem.ShiftId == ALL_SHIFTS_BUTTON_ID)
                        {
                            // Deselecting all clears every toggle and empties ShiftIds.
                            ShiftsList.ForEach(i => i.Item.IsSelected = false);
                            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Clear();
                            _sortingTaskViewModel.SortingTaskModel.Schedule.SelectAllShifts = false;
                        }
                        else
                        {
                            // Deselecting one shift always turns the all-shifts toggle off, and
                            // only that shift's id is removed from ShiftIds.
                            ShiftsList[0].Item.IsSelected = false;
                            _sortingTaskViewModel.SortingTaskModel.Schedule.SelectAllShifts = false;
                            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Remove(ShiftItem.ShiftId);
                        }
                    }
                    _sortingTaskViewModel.ValidateSave();
                });
                return _clickOnShiftCommand;
            }
        }

        /// <summary>
        /// Intersect yields distinct ids, so repeated ids in ShiftIds count once. An empty shift
        /// list gives 0 == 0, which is true.
        /// </summary>
        bool IsAllShiftsSelected(List<SortingShiftModel> shifts)
        {
            return _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Intersect(shifts.Select(s => s.ShiftId)).Count()
             == shifts.Count();
        }

        public void SetSelectedDay()
        {
            
            // Matches on the integer stored in RepeatDays; if nothing matches, the first option is
            // used.
            var daySelected = DaysItemsSource.FirstOrDefault(d => d.Model != null &&
             (int)d.Model == _sortingTaskViewModel.SortingTaskModel.Schedule.RepeatDays);

            if (daySelected == null)
            {
                daySelected = DaysItemsSource.FirstOrDefault();
            }
            
            // Set before DaySelectedItem so the day setter computes Type with the new repetitions
            // flag.
            WithRepetitions = _sortingTaskViewModel.SortingTaskModel.Schedule.RepeatDays > 0;

            if (daySelected != null)
            {
                if (daySelected?.Model != null)
                {
                    DaySelectedItem = daySelected;
                }
            }
        }

        /// <summary>
        /// Resets the shift selection in both the schedule and the toggles.
        /// </summary>
        void Clear()
        {
            _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftIds.Clear();
            foreach (var item in ShiftsList)
            {
                item.Item.IsSelected = false;
            }
        }
    }

    /// <summary>
    /// Lets the user choose the pen a sorting task sorts into, storing its PenId on the task model.
    /// </summary>
    public class SortingTaskPenViewModel : BaseViewModel<InitParams>, ISortingTaskPenViewModel
    {
        private readonly ISortingTaskViewModel _sortingTaskViewModel;

        public SortingTaskPenViewModel(ISortingTaskViewModel sortingTaskViewModel)
        {
            _sortingTaskViewModel = sortingTaskViewModel;
        }

        #region PensItemsSource

        ObservableCollection<SelectItemModel<SortingPenModel>> _pensItemsSource;
        public ObservableCollection<SelectItemModel<SortingPenModel>> PensItemsSource
        {
            get => _pensItemsSource;
            set => SetProperty(ref _pensItemsSource, value);
        }

        #endregion

        #region PenSelectedItem

        SelectItemModel<SortingPenModel> _penSelectedItem;
        public SelectItemModel<SortingPenModel> PenSelectedItem
        {
            get => _penSelectedItem;
            set
            {
                SetProperty(ref _penSelectedItem, value);

                // A null item or null Model leaves PenId unchanged.
                if (_penSelectedItem?.Model != null)
                {
                    // The hint entry's PenId of -1 is written like any other pen.
                    _sortingTaskViewModel.SortingTaskModel.PenId = _penSelectedItem.Model.PenId;
                    _sortingTaskViewModel.ValidateSave();
                }
            }
        }

        #endregion

        public void SetPens(List<SortingPenModel> pens)
        {
            var listData = SearchHelper.GetSelectItemsSource(pens, p => p.Name);
            // The hint entry with PenId -1 always sits first, so the list is never empty.
            listData.Insert(0, new SelectItemModel<SortingPenModel>() {
                Model = new SortingPenModel() { PenId = -1 }, Caption= TextSource["SortToPenHint"]
            });
            PensItemsSource = new ObservableCollection<SelectItemModel<SortingPenModel>>(listData);
            SetSelectedPen();
        }

        public void SetSelectedPen()
        {
            // PenId of the hint entry added by SetPens.
            int defaultValue = -1;
            var penSelected = PensItemsSource.FirstOrDefault(p => p.Model != null && p.Model.PenId == _sortingTaskViewModel.SortingTaskModel.PenId);

            // If the stored PenId matches no entry: with two or more real pens the hint is chosen,
            // so the user must pick one. With exactly one real pen, that pen is chosen. With none,
            // the search returns null.
            if (penSelected == null)
            {
                if (PensItemsSource.Where(p => p.Model.PenId != defaultValue).ToList().Count > 1)
                {
                    penSelected = PensItemsSource.FirstOrDefault(p => p.Model.PenId == defaultValue);
                }
                else
                {
                    penSelected = PensItemsSource.FirstOrDefault(p => p.Model.PenId != defaultValue);
                }
            }
            if (penSelected != null)
            {
                // The chosen PenId is written back before the setter runs, so the model is updated
                // even if the setter skips it.
                _sortingTaskViewModel.SortingTaskModel.PenId = penSelected.Model.PenId;
            }
            // May be null when there are no real pens and the stored PenId matched nothing.
            PenSelectedItem = penSelected;

        }

    }
}
