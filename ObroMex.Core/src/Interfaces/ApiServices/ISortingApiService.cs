/*
 * Declares the sorting gate calls: the shift sorting report, gate configuration, the weekly
 * scheduler, quick sorting of one animal by string id, shift history, and sorting tasks read in
 * bulk or singly, created, saved or deleted. Create and save share the /v2/sorting/task/{0} route
 * and the same SortingTaskModel parameter, so only their names tell them apart.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.SortingGate;

namespace ObroMex.Core.Interfaces.ApiServices
{
    public interface ISortingApiService
    {
        /// <summary>
        /// shiftId and limit are both int, so a call with the two arguments swapped still compiles.
        /// </summary>
        [ApiUrl("/v2/sorting/report")]
        Task<WebResult<SortingReportResponseModel>> GetSortingReport(int shiftId, int limit);

        [ApiUrl("/sorting/configuration")]
        Task<WebResult<SortingGateMetaDataModel>> GetSortingGateMetaData();

        /// <summary>
        /// relativeWeek is a plain int, and no range is set on it here.
        /// </summary>
        [ApiUrl("/sorting/scheduler")]
        Task<WebResult<SchedulerModel>> GetSortingGateSchedulerData(int relativeWeek);

        [ApiUrl("/sorting/quick")]
        Task<WebResult<EmpyWebResult>> SetQuickSortForAnimal(string animalId);

        /// <summary>
        /// Takes a list of string ids, while the single-task read and delete take an int taskId.
        /// </summary>
        [ApiUrl("/sorting/tasks")]
        Task<WebResult<SortingTasksModel>> GetSortingTasks(List<string> ids);

        [ApiUrl("/sorting/task/{0}")]
        Task<WebResult<SortingTaskModel>> GetSortingTask(int taskId);

        [ApiUrl("/v2/sorting/task/{0}")]
        Task<WebResult<EmpyWebResult>> CreateSortingTask(SortingTaskModel task);

        [ApiUrl("/v2/sorting/task/{0}")]
        Task<WebResult<EmpyWebResult>> SaveSortingTask(SortingTaskModel task);

        [ApiUrl("/sorting/task/{0}")]
        Task<WebResult<EmpyWebResult>> DeleteSortingTask(int taskId);

        [ApiUrl("/sorting/shifts/pagination")]
        Task<WebResult<ShiftsHistoryModel>> GetShiftsHistory();
    }
}
