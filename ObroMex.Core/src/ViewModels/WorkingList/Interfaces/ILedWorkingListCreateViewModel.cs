/*
 * LED working list creation contract: the task model, the chosen days of the week as integers, and
 * a save validation step.
 */
using System.Collections.Generic;
using ObroMex.Core.Models.WorkingList;


namespace ObroMex.Core.ViewModels.WorkingList.Interfaces
{
    public interface ILedWorkingListCreateViewModel
    {
        LedWorkingListModel LedTask { get; set; }

        List<int> DaysOfWeek { get; set; }

        void ValidateSave();
    }
}
