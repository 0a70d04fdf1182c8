/*
 * Validates group-based sorting tasks by adding group and repetition rules to the base checks.
 */
using System.Linq;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators
{

    public class SortingTaskGroupsValidator : SortingTaskBaseValidator
    {
        /// <summary>
        /// Needs at least one group. When Type is Repeat or WithRepetitions is set, it also needs a
        /// non-zero WeekGap, a day of the week and a shift ID; for example, Repeat with WeekGap 2
        /// and Monday but no shift IDs fails. Finally, the data must differ from the original.
        /// </summary>
        public override bool IsValidate(SortingTaskModel currentSortingTaskModel, SortingTaskModel originalSortingTaskModel)
        {
            if (!base.IsValidate(currentSortingTaskModel, originalSortingTaskModel))
            {
                return false;
            }

            if (!currentSortingTaskModel.Groups.Any())
            {
                return false;
            }

            if (currentSortingTaskModel.Schedule.Type == ScheduleTypeModel.Repeat || currentSortingTaskModel.Schedule.WithRepetitions)
            {
                if (currentSortingTaskModel.Schedule.WeekGap == 0 ||
                    !currentSortingTaskModel.Schedule.DaysOfWeek.Any() ||
                    !currentSortingTaskModel.Schedule.ShiftIds.Any())
                {
                    return false;
                }
            }

            return DidDataChanged(currentSortingTaskModel, originalSortingTaskModel);
        }

    }
}
