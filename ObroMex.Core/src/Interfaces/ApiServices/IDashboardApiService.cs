/*
 * Declares the dashboard calls: setting a report's favorite flag, reading all or favorite KPIs,
 * updating the favorite set, listing reports and reading alerts. Each returns a Task of WebResult.
 * GetAllKpi, GetFavoriteKpi and UpdateFavoriteKpi share the /dashboardkpis template and differ
 * only in name, parameters and result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Branches;
using ObroMex.Core.Models.Dashboard;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.KPI;
using ObroMex.Core.Models.Requests;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.Interfaces.ApiServices {
    public interface IDashboardApiService {
        [ApiUrl("/v2/reports/{0}")]
        Task<WebResult<UpdateResponse>> SetReportIsFavorite(int reportId, bool isFavorite);

        [ApiUrl("/dashboardkpis")]
        Task<WebResult<List<KpiModel>>> GetAllKpi();

        [ApiUrl("/dashboardkpis")]
        Task<WebResult<List<KpiModel>>> GetFavoriteKpi();

        [ApiUrl("/dashboardkpis")]
        Task<WebResult<ErrorModelResult>> UpdateFavoriteKpi(FavoriteKpiBase favorite);

        /// <summary>
        /// favoriteOnly narrows the same /v2/reports listing that SetReportIsFavorite's flag feeds
        /// into.
        /// </summary>
        [ApiUrl("/v2/reports")]
        Task<WebResult<List<ReportHeaderModel>>> GetAllReports(bool favoriteOnly);

        [ApiUrl("/alerts")]
        Task<WebResult<List<AlertModel>>> GetMaintenanceCall();
    }
}
