/*
 * Sends working-list requests: list, create, edit, delete, reports and per-list results. Each
 * method resolves its endpoint URL from an AttributeDettacher keyed by the interface method name,
 * formats an id into the URL where needed, and delegates to the shared HTTP service. The list and
 * report calls read their payload from the "result" path, while create, edit, delete and results
 * pass null for the path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.ApiModels;

namespace ObroMex.Core.Services.ApiServices
{
    public class WorkingListApiService : IWorkingListApiService
    {
        /// <summary>
        /// Built in the field initializer, so every instance has its dettacher before any method
        /// runs. The base URL is passed as a delegate over the login service.
        /// </summary>
        readonly AttributeDettacher<IWorkingListApiService> _dettacher = AttributeDettacher<IWorkingListApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);

        public Task<WebResult<List<WorkingListApiModel>>> GetWorkingLists()
        {
            var url = _dettacher.GetUrl(nameof(IWorkingListApiService.GetWorkingLists));

            return ApiHelper.HttpServiceInstance.GetAsync<List<WorkingListApiModel>>(url, null, "result");
        }

        public Task<WebResult<WorkingListApiModel>> CreateNewWorkingList(WorkingListApiModel workingList)
        {
            var url = _dettacher.GetUrl(nameof(IWorkingListApiService.CreateNewWorkingList));

            return ApiHelper.HttpServiceInstance.PostAsync<WorkingListApiModel, WorkingListApiModel>(url, workingList, null);
        }

        public Task<WebResult<WorkingListApiModel>> EditWorkingList(WorkingListApiModel workingList)
        {
            // workingList.Id is formatted into the URL and the same model is sent as the PUT body,
            // so workingList must be non-null.
            var url = string.Format(_dettacher.GetUrl(nameof(IWorkingListApiService.EditWorkingList)), workingList.Id);

            return ApiHelper.HttpServiceInstance.PutAsync<WorkingListApiModel, WorkingListApiModel>(url, workingList, null);
        }

        public Task<WebResult<List<WorkingListReportApiModel>>> GetWorkingListReports()
        {
            var url = this._dettacher.GetUrl(nameof(IWorkingListApiService.GetWorkingListReports));
            return ApiHelper.HttpServiceInstance.GetAsync<List<WorkingListReportApiModel>>(url, null, "result");
        }

        public Task<WebResult<EmpyWebResult>> DeleteWorkingList(int workingListId)
        {
            // The id goes into the URL path; the DELETE sends no body.
            var url = string.Format(_dettacher.GetUrl(nameof(IWorkingListApiService.DeleteWorkingList)), workingListId);
            return ApiHelper.HttpServiceInstance.DeleteAsync<EmpyWebResult>(url, null);
        }

        public Task<WebResult<WorkingListResultsApiModel>> GetWorkingListResults(int workingListId)
        {
            // The id is formatted into the URL template, and the response body is read with no
            // result path.
            var url = string.Format(_dettacher.GetUrl(nameof(IWorkingListApiService.GetWorkingListResults)), workingListId);

            return ApiHelper.HttpServiceInstance.GetAsync<WorkingListResultsApiModel>(url, null, null);
        }
    }
}
