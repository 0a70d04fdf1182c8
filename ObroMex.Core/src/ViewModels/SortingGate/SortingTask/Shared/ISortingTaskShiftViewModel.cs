/*
 * Lets a sorting task pick a shift. It holds an observable list of selectable shift items and the
 * chosen one, with steps that take shift models to fill the list and a nullable date for the
 * minimum shift.
 */
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public interface ISortingTaskShiftViewModel
    {
        SelectItemModel<SortingShiftModel> TaskShiftSelectedItem { get; set; }

        ObservableCollection<SelectItemModel<SortingShiftModel>> TaskShiftsItemsSource { get; set; }

        void SetTaskShifts(List<SortingShiftModel> shifts);

        void SetMinShift(DateTime? selectedDate);

        void InitializeShiftsListSource(IEnumerable<SortingShiftModel> shifts);
    }
}
