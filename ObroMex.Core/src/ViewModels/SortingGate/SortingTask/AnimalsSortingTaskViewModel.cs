/*
 * Backs the animals sorting task screen. Initialize runs the base initialization, then loads
 * metadata, then snapshots the entity, so the snapshot holds the loaded data. IsLoading stays
 * raised for the whole sequence and is cleared in the finally block. Any exception is passed to
 * the log service and is not rethrown to the caller. SetMetaData adds a title refresh after the
 * base load.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask
{
    public class AnimalsSortingTaskViewModel : BaseAnimalsSortingTaskViewModel
    {
        public ISortingTaskTitleViewModel SortingTaskTitleViewModel { get; set; }

        public AnimalsSortingTaskViewModel()
        {
            SortingTaskTitleViewModel = new SortingTaskTitleViewModel(this);
        }

        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;
                await base.Initialize();
                await SetMetaData();
                // Copy the entity in order to check if it has any modifications
                await CloneOriginalEntity();
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public override async Task SetMetaData()
        {
            await base.SetMetaData();
            SortingTaskTitleViewModel.SetTitle();
        }
    }
}
