/*
 * Manages the shift picker of a sorting task editor and keeps the chosen shift in the owner's task
 * model. SetTaskShifts stores the full shift list and must run before SetMinShift. When the chosen
 * date is today by server time, SetMinShift narrows the list to the current shift and later ones.
 * InitializeShiftsListSource builds the items with a hint entry first and reselects the shift
 * already in the model. Each selection writes its ShiftId into SortingTaskModel.Schedule and asks
 * the owner to revalidate saving.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public class SortingTaskShiftViewModel : BaseViewModel<InitParams>, ISortingTaskShiftViewModel
    {
        /// <summary>
        /// Starts true so the first date that is not today builds the full list; after that, such
        /// dates rebuild the list only after a today date has narrowed it.
        /// </summary>
        bool _isCurrendDayShift = true;
        List<SortingShiftModel> _originalShifts;

        readonly ISortingTaskViewModel _sortingTaskViewModel;
        ObservableCollection<SelectItemModel<SortingShiftModel>> _taskShiftsItemsSource;
        SelectItemModel<SortingShiftModel> _taskShiftSelectedItem;

        public ObservableCollection<SelectItemModel<SortingShiftModel>> TaskShiftsItemsSource
        {
            get => _taskShiftsItemsSource;
            set => SetProperty(ref _taskShiftsItemsSource, value);
        }

        public SelectItemModel<SortingShiftModel> TaskShiftSelectedItem
        {
            get => _taskShiftSelectedItem;
            set
            {
                SetProperty(ref _taskShiftSelectedItem, value);
                // Any item with a model is written to the schedule, including the hint with
                // ShiftId -1, so choosing the hint leaves ShiftId -1 for ValidateSave to check.
                if (_taskShiftSelectedItem?.Model != null)
                {
                    _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftId = _taskShiftSelectedItem.Model.ShiftId;
                    _sortingTaskViewModel.ValidateSave();
                }
            }
        }

        public SortingTaskShiftViewModel(ISortingTaskViewModel sortingTaskViewModel)
        {
            _sortingTaskViewModel = sortingTaskViewModel;
        }

        public void SetTaskShifts(List<SortingShiftModel> shifts)
        {
            _originalShifts = shifts ?? new List<SortingShiftModel>();
        }

        public void SetMinShift(DateTime? selectedDate)
        {
            // Does nothing when no date is chosen or before SetTaskShifts has run.
            if (!selectedDate.HasValue || _originalShifts == null)
            {
                return;
            }

            // For today, only the current shift and later ones are offered. If no
            // shift is flagged IsCurrent, none are offered.
            if (SchedulerHelper.GetServerNowTime().Date == selectedDate.Value.Date)
            {
                _isCurrendDayShift = true;
                var currentShift = _originalShifts.FirstOrDefault(s => s.IsCurrent);
                // The filter compares ids: with shifts 1, 2 and 3 and shift 2 flagged current,
                // today offers shifts 2 and 3.
                InitializeShiftsListSource(currentShift == null
                    ? new List<SortingShiftModel>()
                    : _originalShifts.Where(s => s.ShiftId >= currentShift.ShiftId).ToList());
            }
            else
            {
                // Only update is coming from current date
                if (_isCurrendDayShift)
                {
                    _isCurrendDayShift = false;
                    InitializeShiftsListSource(_originalShifts);
                }
            }
        }

        public void InitializeShiftsListSource(IEnumerable<SortingShiftModel> shifts)
        {
            if (shifts == null)
            {
                return;
            }

            // Item captions come from each shift's Name.
            TaskShiftsItemsSource = new ObservableCollection<SelectItemModel<SortingShiftModel>>(
                shifts.GetSelectItemsSource(x => x.Name.ToString()));

            // The hint goes at index 0 and carries a model with ShiftId -1.
            TaskShiftsItemsSource.Insert(0, new SelectItemModel<SortingShiftModel>()
            {
                Model = new SortingShiftModel() { ShiftId = -1 },
                Caption = TextSource["SortingShiftHint"]
            });

            // Set selected Shift
            var currentShift = TaskShiftsItemsSource.FirstOrDefault(p => p.Model != null
                && p.Model.ShiftId == _sortingTaskViewModel.SortingTaskModel.Schedule.ShiftId);

            // If shift wasn't found, default to the hint item
            TaskShiftSelectedItem = TaskShiftsItemsSource.FirstOrDefault();
            // The lookup runs before the hint is selected, because selecting the hint writes -1
            // into Schedule.ShiftId; the matched shift then writes its own id back. If the model
            // already holds -1, the match is the hint itself.
            if (currentShift != null)
            {
                TaskShiftSelectedItem = currentShift;
            }

            // Raises a change for the list property once more after the insert and the selection.
            RaisePropertyChanged(() => TaskShiftsItemsSource);
        }
    }
}
