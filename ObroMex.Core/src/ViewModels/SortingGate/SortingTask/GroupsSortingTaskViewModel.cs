/*
 * Editor for a groups-type task. It swaps in the groups validator and builds repeat, group and
 * title sub view models bound to this screen. It then runs the inherited load, metadata setup and
 * baseline snapshot in order while IsLoading is shown.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask
{
    public class GroupsSortingTaskViewModel : BaseSortingTaskViewModel
    {
        public ISortingTaskRepeatEveryViewModel SortingTaskRepeatEveryViewModel { get; set; }

        #region Add Groups

        public ISortingTaskAddGroupsViewModel SortingTaskAddGroupsViewModel { get; set; }

        #endregion

        public ISortingTaskTitleViewModel SortingTaskTitleViewModel { get; set; }

        public GroupsSortingTaskViewModel()
        {
            SortingTaskRepeatEveryViewModel = new SortingTaskRepeatEveryViewModel(this);
            // Replaces the base validator that the base constructor set.
            SortingTaskValidator = new SortingTaskGroupsValidator();
            SortingTaskAddGroupsViewModel = new SortingTaskAddGroupsViewModel(this);
            SortingTaskTitleViewModel = new SortingTaskTitleViewModel(this);
        }

        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;
                // The order matters: the task is loaded first, then metadata is applied to it,
                // then the baseline is cloned from the result.
                await base.Initialize();
                await SetMetaData();
                await CloneOriginalEntity();
            }
            catch (Exception e)
            {
                // Failures in any step are logged, and the screen stays open with whatever state
                // was reached.
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public override async Task SetMetaData()
        {
            // The base call must run first because the lines below read SortingGateMetadata, which
            // it sets.
            await base.SetMetaData();
            SortingTaskTitleViewModel.SetTitle();
            SortingTaskRepeatEveryViewModel.SetRepeatEveryMetaData(SortingGateMetadata?.Shifts);
            // When the task already repeats after metadata is applied, DisableRepetitions becomes
            // true; otherwise it becomes false.
            SortingTaskRepeatEveryViewModel.DisableRepetitions = SortingTaskRepeatEveryViewModel.WithRepetitions;
            await SortingTaskAddGroupsViewModel.SetGroups();
            SortingTaskAddGroupsViewModel.SetTexts(SchedulerTaskType.Groups);
        }

        public override void ValidateSave()
        {
            IsSaveCommandEnabeld = SortingTaskValidator.IsValidate(SortingTaskModel, OriginalSortingTaskModel);
        }
    }
}
