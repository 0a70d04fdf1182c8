/*
 * A task passes only when the base checks pass, it has at least one animal, a repeating schedule
 * has nonzero RepeatDays and at least one shift id, and DidDataChanged reports a difference from
 * the original.
 */
using System.Linq;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators
{
    public class SortingTaskAnimalsValidator : SortingTaskBaseValidator
    {
        public override bool IsValidate(SortingTaskModel currentSortingTaskModel, SortingTaskModel originalSortingTaskModel)
        {
            if (!base.IsValidate(currentSortingTaskModel, originalSortingTaskModel))
            {
                return false;
            }

            if (!currentSortingTaskModel.Animals.Any())
            {
                return false;
            }

            // Either a RepeatAnimals schedule type or the WithRepetitions flag turns on the repeat
            // checks.
            if (currentSortingTaskModel.Schedule.Type == ScheduleTypeModel.RepeatAnimals || currentSortingTaskModel.Schedule.WithRepetitions)
            {
                if (currentSortingTaskModel.Schedule.RepeatDays == 0 || !currentSortingTaskModel.Schedule.ShiftIds.Any())
                {
                    return false;
                }
            }
            
            return DidDataChanged(currentSortingTaskModel, originalSortingTaskModel);
        }
    }
}
