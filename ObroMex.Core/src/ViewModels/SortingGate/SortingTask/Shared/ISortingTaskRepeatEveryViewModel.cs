/*
 * Extends the day-of-week contract with a weekly repeat choice. It holds selectable nullable
 * RepeatsEveryOption items and the chosen one, a shift list, and repetition and refresh flags,
 * with steps to apply repeat metadata from shift models and set the selected week.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.SortingGate.Wrappers;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public interface ISortingTaskRepeatEveryViewModel : ITaskRepeatDaysViewModel
    {
        bool DisableRepetitions { get; set; }

        bool WithRepetitions { get; set; }

        bool NeedToRefreshShitsItems { get; set; }

        ObservableCollection<SelectItemModel<RepeatsEveryOption?>> WeeksItemsSource { get; set; }

        SelectItemModel<RepeatsEveryOption?> WeekSelectedItem { get; set; }

        ObservableCollection<ShiftWrapper<SortingTaskRepeatEveryViewModel>> ShiftsList { get; set; }

        void SetRepeatEveryMetaData(List<SortingShiftModel> shifts);

        void SetSelectedWeek();
    }
}
