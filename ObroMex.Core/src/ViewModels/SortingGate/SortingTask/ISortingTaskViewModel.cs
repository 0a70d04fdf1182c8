/*
 * Sorting task editor contract that holds the original and the edited task model and a validator
 * comparing them, with steps to clone the original, validate a save and build the model to save or
 * create.
 */
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators;
using System.Threading.Tasks;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask
{
    public interface ISortingTaskViewModel
    {
        SortingTaskModel OriginalSortingTaskModel { get; set; }

        SortingTaskModel SortingTaskModel { get; set; }

        Task CloneOriginalEntity();

        ISortingTaskValidator SortingTaskValidator { get; set; }

        SortingTaskModel GetSortingTaskModelForSaveOrCreate();

        void ValidateSave();
    }
}
