/*
 * Sends sorting-gate requests: the sorting report, gate metadata, weekly scheduler data, quick
 * sort for an animal, and create, read, update and delete of sorting tasks. Every method gets its
 * URL from an AttributeDettacher keyed by the interface method name. Some methods format an id
 * into that URL or build a query dictionary before handing off to ApiHelper.HttpServiceInstance.
 * The report and quick-sort calls read their payload from the "result" path, while the others pass
 * null for the path.
 */
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Models.Requests;
using ObroMex.Core.Models.SortingGate;
using System.Linq;

namespace ObroMex.Core.Services.ApiServices
{
    public class SortingApiService : ISortingApiService
    {
        AttributeDettacher<ISortingApiService> _dettacher;

        public SortingApiService()
        {
            this._dettacher = AttributeDettacher<ISortingApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
        }

        #region ISortingApiService implementation
        /// <summary>
        /// Queries start from ApiHelper's report parameters for limit, and isRefresh=true is always
        /// added. shiftId is sent only when positive, so 0 or a negative value requests the report
        /// without a shift filter.
        /// </summary>
        public Task<WebResult<SortingReportResponseModel>> GetSortingReport(int shiftId, int limit)
        {
            var url = _dettacher.GetUrl(nameof(ISortingApiService.GetSortingReport));

            var queries = ApiHelper.GetReportQueryParameters(limit, null, null);
            queries.Add("isRefresh", "true");

            if (shiftId > 0)
            {
                queries.Add("shiftId", shiftId.ToString());
            }
            return ApiHelper.HttpServiceInstance.GetAsync<SortingReportResponseModel>(url, queries, path: "result");
        }

        public Task<WebResult<SortingGateMetaDataModel>> GetSortingGateMetaData()
        {
            var url = _dettacher.GetUrl(nameof(ISortingApiService.GetSortingGateMetaData));

            // The metadata request always asks for filter=all, with no caller-supplied filter.
            var queries = new Dictionary<string, string>()
            {
                {"filter", "all"}
            };
            return ApiHelper.HttpServiceInstance.GetAsync<SortingGateMetaDataModel>(url, queries, null);
        }

        /// <summary>
        /// relativeWeek is sent as given; for example, -1 becomes "-1" in the query.
        /// </summary>
        public Task<WebResult<SchedulerModel>> GetSortingGateSchedulerData(int relativeWeek)
        {
            var url = _dettacher.GetUrl(nameof(ISortingApiService.GetSortingGateSchedulerData));

            var queries = new Dictionary<string, string>()
            {
                {"relativeWeek", relativeWeek.ToString()}
            };
            return ApiHelper.HttpServiceInstance.GetAsync<SchedulerModel>(url, queries, null);
        }

        public Task<WebResult<EmpyWebResult>> SetQuickSortForAnimal(string animalId)
        {
            var url = _dettacher.GetUrl(nameof(ISortingApiService.SetQuickSortForAnimal));

            return ApiHelper.HttpServiceInstance.PostAsync<QuickSortRequest, EmpyWebResult>(url, new QuickSortRequest(animalId), "result");
        }

        /// <summary>
        /// The ids are joined into one comma-separated value, so ["a","b"] is sent as ids=a,b and
        /// an empty list sends an empty value. A null list makes string.Join throw.
        /// </summary>
        public Task<WebResult<SortingTasksModel>> GetSortingTasks(List<string> ids)
        {
            var url = _dettacher.GetUrl(nameof(ISortingApiService.GetSortingTasks));

            var queries = new Dictionary<string, string>()
            {
                { "ids", string.Join(",", ids) }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<SortingTasksModel>(url, queries, null);
        }

        public Task<WebResult<SortingTaskModel>> GetSortingTask(int taskId)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(ISortingApiService.GetSortingTask)), taskId);

            return ApiHelper.HttpServiceInstance.GetAsync<SortingTaskModel>(url, null, null);
        }

        /// <summary>
        /// Create and save both format task.TaskId into the URL template, so task must be non-null.
        /// Create sends POST and save sends PUT with the same model as the body.
        /// </summary>
        public Task<WebResult<EmpyWebResult>> CreateSortingTask(SortingTaskModel task)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(ISortingApiService.CreateSortingTask)), task.TaskId);

            return ApiHelper.HttpServiceInstance.PostAsync<SortingTaskModel, EmpyWebResult>(url, task, null);
        }

        public Task<WebResult<EmpyWebResult>> SaveSortingTask(SortingTaskModel task)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(ISortingApiService.SaveSortingTask)), task.TaskId);

            return ApiHelper.HttpServiceInstance.PutAsync<SortingTaskModel, EmpyWebResult>(url, task, null);
        }

        /// <summary>
        /// The task id goes into the URL path; the DELETE has no body and reads no result path.
        /// </summary>
        public Task<WebResult<EmpyWebResult>> DeleteSortingTask(int taskId)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(ISortingApiService.DeleteSortingTask)), taskId);

            return ApiHelper.HttpServiceInstance.DeleteAsync<EmpyWebResult>(url, null);
        }

        public Task<WebResult<ShiftsHistoryModel>> GetShiftsHistory()
        {
            var url = _dettacher.GetUrl(nameof(ISortingApiService.GetShiftsHistory));

            return ApiHelper.HttpServiceInstance.GetAsync<ShiftsHistoryModel>(url, null, null);
        }
        #endregion
    }
}
