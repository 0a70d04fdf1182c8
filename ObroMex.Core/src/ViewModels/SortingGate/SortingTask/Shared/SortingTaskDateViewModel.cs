/*
 * Holds the chosen task date and a minimum date for the date picker. Setting the date writes its
 * local-time value to the shared task model, re-validates saving, and passes the date to the
 * optional shift view model so it can set its minimum shift.
 */
using System;
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public class SortingTaskDateViewModel : MvxNotifyPropertyChanged, ISortingTaskDateViewModel
    {
        private readonly ISortingTaskViewModel _sortingTaskViewModel;
        private readonly ISortingTaskShiftViewModel _sortingTaskShiftViewModel;
        private DateTime? _taskDate;
        private DateTime? _minDate;

        public SortingTaskDateViewModel(ISortingTaskViewModel sortingTaskViewModel)
        {
            _sortingTaskViewModel = sortingTaskViewModel;
        }

        /// <summary>
        /// With this constructor the shift view model is known; the single-argument constructor
        /// leaves it null, so the shift update is skipped.
        /// </summary>
        public SortingTaskDateViewModel(ISortingTaskViewModel sortingTaskViewModel, ISortingTaskShiftViewModel sortingTaskShiftViewModel) : this(sortingTaskViewModel)
        {
            _sortingTaskShiftViewModel = sortingTaskShiftViewModel;
        }

        public DateTime? TaskDate {
            get => _taskDate;
            set {
                SetProperty(ref _taskDate, value);
                // A null date leaves the model's previous date in place, but validation and the
                // shift update still run.
                if (_taskDate != null)
                    _sortingTaskViewModel.SortingTaskModel.Date = _taskDate.Value.ToLocalTime();

                _sortingTaskViewModel.ValidateSave();
                _sortingTaskShiftViewModel?.SetMinShift(_taskDate);
            }
        }

        public DateTime? MinDate {
            get => _minDate;
            set => SetProperty(ref _minDate, value);
        }
    }
}
