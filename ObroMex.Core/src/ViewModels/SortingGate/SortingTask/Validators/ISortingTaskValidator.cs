/*
 * Compares the current sorting task model with the original to decide whether it is valid and
 * whether any data changed.
 */
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators
{
    public interface ISortingTaskValidator
    {
        bool IsValidate(SortingTaskModel currentSortingTaskModel, SortingTaskModel originalSortingTaskModel);

        bool DidDataChanged(SortingTaskModel currentSortingTaskModel, SortingTaskModel originalSortingTaskModel);
    }
}
