/*
 * Lets a sorting task pick a pen: SetPens takes the pen models for the observable list of
 * selectable items, and SetSelectedPen sets the chosen one.
 */
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public interface ISortingTaskPenViewModel
    {
        SelectItemModel<SortingPenModel> PenSelectedItem { get; set; }

        ObservableCollection<SelectItemModel<SortingPenModel>> PensItemsSource { get; set; }

        void SetPens(List<SortingPenModel> pens);

        void SetSelectedPen();
    }
}
