/*
 * Editor for an unidentified-animals task, with title and repeat-every sub view models and its own
 * validator. Initialize loads the task, applies metadata and then snapshots the baseline while
 * IsLoading is shown, logging any exception.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask
{
    public class UnidentifiedAnimalsSortingTaskViewModel : BaseSortingTaskViewModel
    {
        public ISortingTaskTitleViewModel SortingTaskTitleViewModel { get; set; }
        public ISortingTaskRepeatEveryViewModel SortingTaskRepeatEveryViewModel { get; set; }

        public UnidentifiedAnimalsSortingTaskViewModel()
        {
            SortingTaskTitleViewModel = new SortingTaskTitleViewModel(this);
            SortingTaskRepeatEveryViewModel = new SortingTaskRepeatEveryViewModel(this);
            // Replaces the base validator that the base constructor set.
            SortingTaskValidator = new SortingTaskUnidentifiedAnimalsValidator();
        }

        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;
                // Clears HasData before loading; nothing else on this screen sets it back to true.
                HasData = false;
                await base.Initialize();
                await SetMetaData();
                await CloneOriginalEntity();
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public override async Task SetMetaData()
        {
            // The base call sets SortingGateMetadata, which the repeat-every setup below reads.
            await base.SetMetaData();
            SortingTaskTitleViewModel.SetTitle();
            SortingTaskRepeatEveryViewModel.SetRepeatEveryMetaData(SortingGateMetadata?.Shifts);
            // When the loaded task already repeats, DisableRepetitions becomes true; otherwise it
            // becomes false.
            SortingTaskRepeatEveryViewModel.DisableRepetitions = SortingTaskRepeatEveryViewModel.WithRepetitions;
        }

        public override void ValidateSave()
        {
            IsSaveCommandEnabeld = SortingTaskValidator.IsValidate(SortingTaskModel, OriginalSortingTaskModel);
        }
    }
}
