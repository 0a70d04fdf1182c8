/*
 * Validates unidentified-animal sorting tasks with the base checks and repetition rules only.
 */
using System.Linq;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators
{
    public class SortingTaskUnidentifiedAnimalsValidator : SortingTaskBaseValidator
    {
        /// <summary>
        /// There is no content rule here. For example, a schedule whose Type is not Repeat passes
        /// even with WeekGap 0 and no days, as long as the base checks pass and the data has
        /// changed.
        /// </summary>
        public override bool IsValidate(SortingTaskModel currentSortingTaskModel,
            SortingTaskModel originalSortingTaskModel)
        {
            if (!base.IsValidate(currentSortingTaskModel, originalSortingTaskModel))
            {
                return false;
            }

            if (currentSortingTaskModel.Schedule.Type == ScheduleTypeModel.Repeat)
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
