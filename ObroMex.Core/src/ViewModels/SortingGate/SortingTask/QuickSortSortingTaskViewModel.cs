/*
 * Runs the inherited load, metadata and baseline steps while IsLoading is shown, then sets a fixed
 * localized title; exceptions are logged rather than rethrown.
 */
using System;
using System.Threading.Tasks;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask
{
    public class QuickSortSortingTaskViewModel : BaseAnimalsSortingTaskViewModel
    {
        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;
                await base.Initialize();
                await SetMetaData();
                await CloneOriginalEntity();
                // Assigned after the inherited steps, so it replaces any title taken from the
                // navigation parameter.
                Title = TextSource["QuickSort"];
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
    }
}
