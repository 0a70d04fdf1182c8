/*
 * Contract for choosing the days on which a sorting task repeats. It holds selectable day options,
 * the current choice, a shift list and flags for repetitions and refreshing, with steps that fill
 * the days, pick the selection and load shifts and repeat metadata.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.SortingGate.Wrappers;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public interface ISortingTaskDaysViewModel
    {
        bool DisableRepetitions { get; set; }

        bool NeedToRefreshShitsItems { get; set; }

        bool WithRepetitions { get; set; }

        /// <summary>
        /// The option type is nullable, so an item can carry no option.
        /// </summary>
        ObservableCollection<SelectItemModel<RepeatsForOption?>> DaysItemsSource { get; set; }

        ObservableCollection<ShiftWrapper<SortingTaskDaysViewModel>> ShiftsList { get; set; }

        SelectItemModel<RepeatsForOption?> DaySelectedItem { get; set; }

        void SetDays();

        void SetSelectedDay();

        void SetShifts(List<SortingShiftModel> shifts);

        void SetRepeatForMetaData(List<SortingShiftModel> shifts);
    }
}
