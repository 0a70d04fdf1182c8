/*
 * Wraps the dashboard endpoints for KPIs, reports and maintenance alerts. Each method looks up its
 * URL template by its own name, adds fixed or flag-derived query values or a body, and returns the
 * shared HTTP service's task without awaiting it. Only SetReportIsFavorite puts an id into the
 * URL; the other templates are used unformatted.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Dashboard;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.KPI;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models.Responses;

namespace ObroMex.Core.Services.ApiServices
{
    public class DashboardApiService : IDashboardApiService
    {
        private AttributeDettacher<IDashboardApiService> _dettacher;
        public DashboardApiService()
        {
            _dettacher = AttributeDettacher<IDashboardApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
        }

        public Task<WebResult<UpdateResponse>> SetReportIsFavorite(int reportId, bool isFavorite)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(SetReportIsFavorite)), reportId);
            // The body pairs the flag with a fixed requestType of isFavorite rather than sending
            // the bare bool.
            var isFavoriteModel = new ReportsIsFavoriteModel
            {
                requestType = "isFavorite",
                isFavorite = isFavorite
            };
            return ApiHelper.HttpServiceInstance.PutAsync<ReportsIsFavoriteModel, UpdateResponse>(url, isFavoriteModel);
        }

        public Task<WebResult<List<KpiModel>>> GetAllKpi()
        {
            var url = _dettacher.GetUrl(nameof(GetAllKpi));
            var queryParams = new Dictionary<string, string>
            {
                { "all", "true" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<List<KpiModel>>(url, queryParams, "result");
        }

        public Task<WebResult<List<KpiModel>>> GetFavoriteKpi()
        {
            var url = _dettacher.GetUrl(nameof(GetFavoriteKpi));
            // The favorites request adds withoutGraph=true, which GetAllKpi does not send.
            var queryParams = new Dictionary<string, string>
            {
                { "favoritesOnly", "true" },
                { "withoutGraph", "true" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<List<KpiModel>>(url, queryParams, "result");
        }

        public Task<WebResult<ErrorModelResult>> UpdateFavoriteKpi(FavoriteKpiBase favorite)
        {
            var url = _dettacher.GetUrl(nameof(UpdateFavoriteKpi));
            return ApiHelper.HttpServiceInstance.PutAsync<FavoriteKpiBase, ErrorModelResult>(url, favorite, "result");
        }

        public Task<WebResult<List<ReportHeaderModel>>> GetAllReports(bool favoriteOnly)
        {
            var url = _dettacher.GetUrl(nameof(GetAllReports));
            // The bool is written by hand as lowercase "true" or "false", because bool.ToString()
            // would produce "True" or "False".
            var strFavorites = favoriteOnly ? "true" : "false";
            var queryParams = new Dictionary<string, string>
            {
                { "favoritesOnly", strFavorites }
            };
            // Passes result.reports as the response path, one segment deeper than the "result"
            // path used by the other GET requests here.
            return ApiHelper.HttpServiceInstance.GetAsync<List<ReportHeaderModel>>(url, queryParams, "result.reports");
        }

        public Task<WebResult<List<AlertModel>>> GetMaintenanceCall()
        {
            var url = _dettacher.GetUrl(nameof(GetMaintenanceCall));
            // Sends no query parameters and passes null in place of a dictionary.
            return ApiHelper.HttpServiceInstance.GetAsync<List<AlertModel>>(url, null, "result");
        }
    }
}
