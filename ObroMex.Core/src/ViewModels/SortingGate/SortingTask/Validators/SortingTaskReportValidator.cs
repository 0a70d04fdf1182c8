/*
 * Validates report sorting tasks by requiring a report type on top of the base checks and
 * repetition rules.
 */
using System.Linq;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators
{

    public class SortingTaskReportValidator : SortingTaskBaseValidator
    {
        /// <summary>
        /// Report must not be SortingReportType.Null. WeekGap, days and shift IDs are checked only
        /// when Type is Repeat; WithRepetitions alone does not trigger them here, unlike the groups
        /// validator. The task must also have changed.
        /// </summary>
        public override bool IsValidate(SortingTaskModel currentSortingTaskModel, SortingTaskModel originalSortingTaskModel)
        {
            if (!base.IsValidate(currentSortingTaskModel, originalSortingTaskModel))
            {
                return false;
            }

            if (currentSortingTaskModel.Report == SortingReportType.Null)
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
