/*
 * Builds requests for branch-level endpoints. Each method looks up a URL template under its own
 * method name, fills in the ids it receives, and assembles query parameters. It then hands both to
 * the shared HTTP service and returns that task without awaiting it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Branches;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.Services.ApiServices
{
    public class BranchCardApiService : IBranchCardApiService
    {
        private AttributeDettacher<IBranchCardApiService> _dettacher;

        public BranchCardApiService()
        {
            // The base URL is passed as a lambda, so it is read when the delegate is invoked, not
            // fixed when this service is built.
            _dettacher = AttributeDettacher<IBranchCardApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
        }

        public Task<WebResult<ReportResponseModel>> GetAllBranchAnimalsFinishing(int entityId, string filter, int limit, string sort)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetAllBranchAnimalsFinishing)), entityId);
            // Limit, filter and sort become query parameters through the shared report helper
            // rather than being built here.
            var queryParams = ApiHelper.GetReportQueryParameters(limit, filter, sort);
            return ApiHelper.HttpServiceInstance.GetAsync<ReportResponseModel>(url, queryParams, "result");
        }

        public Task<WebResult<BranchDetailsFinishingModel>> GetBranchInfo(int entityId)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetBranchInfo)), entityId);
            var queryParams = new Dictionary<string, string>();
            return ApiHelper.HttpServiceInstance.GetAsync<BranchDetailsFinishingModel>(url, queryParams, "result");
        }

        public Task<WebResult<GraphResultModel>> GetBranchGraphData(int cowId, int graphId, string series = null, string events = null)
        {
            // The template must hold placeholders {0} and {1} for the two ids. string.Format
            // throws a FormatException if the template refers to any higher index.
            var url = string.Format(_dettacher.GetUrl(nameof(GetBranchGraphData)), cowId, graphId);
            var queryParams = new Dictionary<string, string>
            {
                { "resolution", "Hour" }
            };
            // Series and Events are added only when non-empty, so null and "" both leave them out,
            // while resolution is always sent as Hour.
            if (!string.IsNullOrEmpty(series))
            {
                queryParams.Add("Series", series);
            }
            if (!string.IsNullOrEmpty(events))
            {
                queryParams.Add("Events", events);
            }
            return ApiHelper.HttpServiceInstance.GetAsync<GraphResultModel>(url, queryParams, "result");
        }
    }
}
