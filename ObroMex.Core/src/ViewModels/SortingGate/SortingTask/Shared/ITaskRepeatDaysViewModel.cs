/*
 * Day-of-week picker contract: a read-only list of day wrappers typed to this interface and a
 * command run when a day is clicked.
 */
using ObroMex.Core.Models.SortingGate.Wrappers;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public interface ITaskRepeatDaysViewModel
    {
        ICommand ClickOnDayOfWeekCommand { get; }

        ObservableCollection<DayOfWeekWrapper<ITaskRepeatDaysViewModel>> DaysOfWeekList { get; }
    }
}
