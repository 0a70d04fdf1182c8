/*
 * Declares the working-list calls. All lists are read and a new one is created at /workinglist,
 * while a list is edited, deleted or has its results read at /workinglist/{0}. The available
 * reports are listed at /workinglist/reports. Delete and results pass an int id, while the edit
 * passes only the WorkingListApiModel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.WorkingList.ApiModels;

namespace ObroMex.Core.Interfaces.ApiServices
{
    public interface IWorkingListApiService
    {
        [ApiUrl("/workinglist")]
        Task<WebResult<List<WorkingListApiModel>>> GetWorkingLists();

        [ApiUrl("/workinglist")]
        Task<WebResult<WorkingListApiModel>> CreateNewWorkingList(WorkingListApiModel workingList);

        [ApiUrl("/workinglist/{0}")]
        Task<WebResult<WorkingListApiModel>> EditWorkingList(WorkingListApiModel workingList);

        [ApiUrl("/workinglist/reports")]
        Task<WebResult<List<WorkingListReportApiModel>>> GetWorkingListReports();

        [ApiUrl("/workinglist/{0}")]
        Task<WebResult<EmpyWebResult>> DeleteWorkingList(int workingListId);

        [ApiUrl("/workinglist/{0}")]
        Task<WebResult<WorkingListResultsApiModel>> GetWorkingListResults(int workingListId);
    }
}
