/*
 * Chooses and supplies the save-validation rules for a sorting task. CreateValidator maps each
 * known SchedulerTaskType to its validator subclass; any other type is logged through ILogService
 * and gets this base class, which applies only the shared checks. Each shown subclass calls base
 * IsValidate first, adds its own rules and ends with DidDataChanged, so a task counts as valid
 * only when it passes every check and differs from the original.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators
{
    public class SortingTaskBaseValidator : ISortingTaskValidator
    {
        public static ISortingTaskValidator CreateValidator(SchedulerTaskType taskType)
        {
            switch (taskType)
            {
                case SchedulerTaskType.Animals:
                    return new SortingTaskAnimalsValidator();
                case SchedulerTaskType.Report:
                    return new SortingTaskReportValidator();
                case SchedulerTaskType.UnidentifiedAnimals:
                    return new SortingTaskUnidentifiedAnimalsValidator();
                case SchedulerTaskType.Groups:
                    return new SortingTaskGroupsValidator();
            }

            AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak($"Missing SchedulerTask Type Validator {taskType}");

            return new SortingTaskBaseValidator();
        }
        /// <summary>
        /// Fails when either model is null, Date is null, or Schedule.ShiftId or PenId is negative;
        /// zero passes. Unlike the subclasses, this does not require a change.
        /// </summary>
        public virtual bool IsValidate(SortingTaskModel currentSortingTaskModel, SortingTaskModel originalSortingTaskModel)
        {
            if (currentSortingTaskModel == null || originalSortingTaskModel == null)
            {
                return false;
            }

            if (currentSortingTaskModel.Date == null ||
                currentSortingTaskModel.Schedule.ShiftId < 0 ||
                currentSortingTaskModel.PenId < 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Equal JSON from JsonHelper.JsonCompare means no change and gives false; any difference
        /// gives true.
        /// </summary>
        public bool DidDataChanged(SortingTaskModel currentSortingTaskModel, SortingTaskModel originalSortingTaskModel)
        {
            if (JsonHelper.JsonCompare(currentSortingTaskModel, originalSortingTaskModel))
            {
                return false;
            }

            return true;
        }
    }
}
