/*
 * Extends the sorting task view model with three child view models for animals, groups and days,
 * plus an animals-specific validator. All four are built in the constructor, and the children
 * receive this instance. SetMetaData first runs the base load and then fills each child in a fixed
 * order. ValidateSave decides whether saving is allowed by comparing the edited model with the
 * original one.
 */
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask
{
    public abstract class BaseAnimalsSortingTaskViewModel : BaseSortingTaskViewModel
    {
        public ISortingTaskAddAnimalsViewModel SortingTaskAddAnimalsViewModel { get; set; }
        public ISortingTaskAddGroupsViewModel SortingTaskAddGroupsViewModel { get; set; }
        public ISortingTaskDaysViewModel SortingTaskDaysViewModel { get; set; }

        protected BaseAnimalsSortingTaskViewModel()
        {
            SortingTaskAddAnimalsViewModel = new SortingTaskAddAnimalsViewModel(this);
            SortingTaskAddGroupsViewModel = new SortingTaskAddGroupsViewModel(this);
            SortingTaskDaysViewModel = new SortingTaskDaysViewModel(this);
            SortingTaskValidator = new SortingTaskAnimalsValidator();
        }

        public override async Task SetMetaData()
        {
            await base.SetMetaData();
            await SortingTaskAddAnimalsViewModel.SetAnimals();
            await SortingTaskAddGroupsViewModel.SetGroups();
            SortingTaskAddGroupsViewModel.SetTexts(SchedulerTaskType.Animals);
            // DisableRepetitions mirrors WithRepetitions, so when the days view model already
            // reports repetitions, the repetition controls are disabled.
            SortingTaskDaysViewModel.DisableRepetitions = SortingTaskDaysViewModel.WithRepetitions;
            // The null-conditional operator passes null to SetRepeatForMetaData when
            // SortingGateMetadata has not been loaded.
            SortingTaskDaysViewModel.SetRepeatForMetaData(SortingGateMetadata?.Shifts);
        }

        public override void ValidateSave()
        {
            // Saving is enabled only when the validator accepts the current model measured against
            // the original snapshot taken at initialization.
            IsSaveCommandEnabeld = SortingTaskValidator.IsValidate(SortingTaskModel, OriginalSortingTaskModel);
        }
    }
}
