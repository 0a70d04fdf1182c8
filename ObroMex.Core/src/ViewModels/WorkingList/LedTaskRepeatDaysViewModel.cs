/*
 * Offers a picker of repeat intervals from 2 to 365 days and writes the chosen interval into the
 * shared LED task's RepeatDays. The constructor fills the list and immediately selects the entry
 * matching the task's current value, falling back to the first entry.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.ViewModels.WorkingList.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObroMex.Core.ViewModels.WorkingList
{
    public class LedTaskRepeatDaysViewModel : BaseViewModel<InitParams>
    {
        private readonly ILedWorkingListCreateViewModel _ledWorkingListCreateViewModel;
        private bool _withRepetitions;
        private ObservableCollection<SelectItemModel<int?>> _daysItemsSource;
        private SelectItemModel<int?> _daySelectedItem;

        public bool WithRepetitions
        {
            get => _withRepetitions;
            set => SetProperty(ref _withRepetitions, value);
        }

        public ObservableCollection<SelectItemModel<int?>> DaysItemsSource
        {
            get => _daysItemsSource;
            set => SetProperty(ref _daysItemsSource, value);
        }

        public SelectItemModel<int?> DaySelectedItem
        {
            get => _daySelectedItem;
            set
            {
                SetProperty(ref _daySelectedItem, value);
                // A null selection stores 0.
                _ledWorkingListCreateViewModel.LedTask.RepeatDays = _daySelectedItem?.Model ?? 0;
            }
        }

        public LedTaskRepeatDaysViewModel(ILedWorkingListCreateViewModel model)
        {
            _ledWorkingListCreateViewModel = model;
            DaysItemsSource = new ObservableCollection<SelectItemModel<int?>>();
            SetDays();
        }

        public void SetDays()
        {
            List<int?> daysList = new List<int?>();
            // Produces 364 entries, 2 through 365, each labelled with the number followed by the
            // localized day word.
            for (int i = 2; i < 366; i++)
            {
                daysList.Add(i);
            }

            DaysItemsSource = new ObservableCollection<SelectItemModel<int?>>(daysList?.
                GetSelectItemsSource(i => string.Format("{0} {1}", i, TextSource["General_Days"])));

            SetSelectedDay();
        }

        /// <summary>
        /// WithRepetitions is read before the selection is assigned, because assigning writes back
        /// to RepeatDays. With RepeatDays 0 nothing matches, WithRepetitions becomes false, the
        /// fallback entry 2 is selected and RepeatDays becomes 2. With 7 the entry for 7 is
        /// selected and WithRepetitions is true.
        /// </summary>
        public void SetSelectedDay()
        {
            SelectItemModel<int?> selectedItem = DaysItemsSource
                .FirstOrDefault(d => d.Model.HasValue && d.Model.Value == _ledWorkingListCreateViewModel.LedTask.RepeatDays) ?? DaysItemsSource.FirstOrDefault();

            WithRepetitions = _ledWorkingListCreateViewModel.LedTask.RepeatDays > 0;
            if (selectedItem != null && selectedItem.Model.HasValue)
            {
                DaySelectedItem = selectedItem;
            }
        }
    }
}
