/*
 * Shows the seven weekdays as toggleable items and keeps the shared create view model's DaysOfWeek
 * collection of selected days in step with them. Days are stored as 1 to 7, the System.DayOfWeek
 * value plus one, so Sunday is 1 and Monday is 2.
 */
using ObroMex.Core.Models;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.SortingGate.Wrappers;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;
using ObroMex.Core.ViewModels.WorkingList.Interfaces;
using MvvmCross.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.WorkingList
{
    public class LedTaskRepeatEveryViewModel : BaseViewModel<InitParams>, ITaskRepeatDaysViewModel
    {
        private readonly ILedWorkingListCreateViewModel _ledWorkingListCreateViewModel;
        private ObservableCollection<DayOfWeekWrapper<ITaskRepeatDaysViewModel>> _daysOfWeekList;
        private ICommand _clickOnDayOfWeekCommand;

        public ObservableCollection<DayOfWeekWrapper<ITaskRepeatDaysViewModel>> DaysOfWeekList
        {
            get => _daysOfWeekList;
            set => SetProperty(ref _daysOfWeekList, value);
        }

        public ICommand ClickOnDayOfWeekCommand
        {
            get
            {
                // Built once and reused. It reads IsSelected as it stands when invoked: true adds
                // the day number and false removes it, and either way save validation reruns.
                _clickOnDayOfWeekCommand = _clickOnDayOfWeekCommand ?? new MvxCommand<DayOfWeekItem>(dayOfWeekItem =>
                {
                    if (dayOfWeekItem.IsSelected)
                    {
                        _ledWorkingListCreateViewModel.DaysOfWeek.Add((int) dayOfWeekItem.DayOfWeek + 1);
                    }
                    else
                    {
                        _ledWorkingListCreateViewModel.DaysOfWeek.Remove((int) dayOfWeekItem.DayOfWeek + 1);
                    }

                    _ledWorkingListCreateViewModel.ValidateSave();
                });

                return _clickOnDayOfWeekCommand;
            }
        }

        public LedTaskRepeatEveryViewModel(ILedWorkingListCreateViewModel ledWorkingListCreateViewModel)
        {
            _ledWorkingListCreateViewModel = ledWorkingListCreateViewModel;
            SetDays();
        }

        private void SetDays()
        {
            DaysOfWeekList = new ObservableCollection<DayOfWeekWrapper<ITaskRepeatDaysViewModel>>();

            // Item i gets DayOfWeek i and the text key DayOfWeek_Day followed by i + 1, so Sunday
            // uses DayOfWeek_Day1.
            for (int i = 0; i < 7; i++)
            {
                DayOfWeekItem dayOfWeekItem = new DayOfWeekItem
                {
                    DayOfWeek = (System.DayOfWeek)i,
                    DayOfWeekText = TextSource[string.Format("{0}{1}", "DayOfWeek_Day", i + 1)]
                };
                DaysOfWeekList.Add(new DayOfWeekWrapper<ITaskRepeatDaysViewModel>(dayOfWeekItem, this));
            }

            // Restores saved selections by subtracting one to get the list index. Stored values
            // must lie between 1 and 7, as anything else falls outside the seven items.
            foreach (var day in _ledWorkingListCreateViewModel.DaysOfWeek)
            {
                DaysOfWeekList[day - 1].Item.IsSelected = true;
            }
        }
    }
}
