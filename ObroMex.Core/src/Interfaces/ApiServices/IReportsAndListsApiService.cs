/*
 * Declares the report and list calls as asynchronous methods. Each method is tagged with an ApiUrl
 * route and returns a WebResult wrapped around its typed payload. Reads come in breeding and
 * finishing pairs for animals, culled animals and groups, plus finishing-only branches and a
 * numbered report. Every list read except the groups of one branch has a matching save on the same
 * route with /changesort appended, taking a ReportSortSavingModel. The expected-calving dashboard
 * widget is read from /dashboardwidgets, and its setup is saved under /dashboardwidgets/setup.
 */
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Chart.ExpectedCalving;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Requests;
using ObroMex.Core.Models.Responses;

namespace ObroMex.Core.Interfaces.ApiServices
{
    public interface IReportsAndListsApiService
    {
        /// <summary>
        /// The route holds a {0} slot, but the method takes only the IsCulledRequests model and no
        /// separate id parameter. Its result wraps ErrorModelResult rather than a report.
        /// </summary>
        [ApiUrl("/animals/{0}/isculled")]
        Task<WebResult<ErrorModelResult>> RemoveAnimalFromCulled(IsCulledRequests culledModel);

        [ApiUrl("/animals")]
        Task<WebResult<ReportResponseModel>> GetAnimalsBreeding(string filter, int limit, string sort);

        [ApiUrl("/finishing/animals")]
        Task<WebResult<ReportResponseModel>> GetAnimalsFinishing(string filter, int limit, string sort);

        [ApiUrl("/animals/culled")]
        Task<WebResult<ReportResponseModel>> GetCulledBreeding(string filter, int limit, string sort);

        [ApiUrl("/finishing/animals/culled")]
        Task<WebResult<ReportResponseModel>> GetCulledFinishing(string filter, int limit, string sort);

        /// <summary>
        /// Both v3 group reads take limit first, then filter and sort, while the other list reads
        /// here take filter first. Since filter and sort are both strings, a positional call that
        /// swaps them still compiles.
        /// </summary>
        [ApiUrl("/v3/groups")]
        Task<WebResult<ReportResponseModel>> GetGroupsBreeding(int limit, string filter, string sort);

        [ApiUrl("/v3/finishing/groups")]
        Task<WebResult<ReportResponseModel>> GetGroupsFinishing(int limit, string filter, string sort);

        [ApiUrl("/finishing/groupbranches")]
        Task<WebResult<ReportResponseModel>> GetBranchesFinishing(string filter, int limit, string sort);

        /// <summary>
        /// Reads the groups under one finishing branch, with entityId ahead of the usual filter,
        /// limit and sort. It is the only list read here without a changesort counterpart.
        /// </summary>
        [ApiUrl("/finishing/groupbranches/{0}/groups")]
        Task<WebResult<ReportResponseModel>> GetBranchGroupsFinishing(int entityId, string filter, int limit, string sort);

        /// <summary>
        /// reportId is the first parameter and the route's only {0} slot. Besides filter, limit and
        /// sort, this read adds a column name and a useDefaultFilter flag.
        /// </summary>
        [ApiUrl("/v2/reports/{0}")]
        Task<WebResult<ReportResponseModel>> GetReport(
            int reportId,
            string filterColumnName,
            string filter,
            bool useDefaultFilter,
            int limit,
            string sort);

        [ApiUrl("/dashboardwidgets")]
        Task<WebResult<ExpectedCalvingGraphResultModel>> GetExpectedCalvingGraph();

        /// <summary>
        /// Each changesort save returns the same ReportSortSavingModel type it accepts. This one
        /// keeps the {0} slot of the numbered report route without a separate report id parameter.
        /// </summary>
        [ApiUrl("/v2/reports/{0}/changesort")]
        Task<WebResult<ReportSortSavingModel>> SaveReportSorting(ReportSortSavingModel model);

        [ApiUrl("/animals/changesort")]
        Task<WebResult<ReportSortSavingModel>> SaveReportSortingAnimalListBreeding(ReportSortSavingModel model);

        [ApiUrl("/finishing/animals/changesort")]
        Task<WebResult<ReportSortSavingModel>> SaveReportSortingAnimalListFinishing(ReportSortSavingModel model);

        [ApiUrl("/animals/culled/changesort")]
        Task<WebResult<ReportSortSavingModel>> SaveReportSortingCulledListBreeding(ReportSortSavingModel model);

        [ApiUrl("/finishing/animals/culled/changesort")]
        Task<WebResult<ReportSortSavingModel>> SaveReportSortingCulledListFinishing(ReportSortSavingModel model);

        [ApiUrl("/v3/groups/changesort")]
        Task<WebResult<ReportSortSavingModel>> SaveReportSortingGroupListBreeding(ReportSortSavingModel model);

        [ApiUrl("/v3/finishing/groups/changesort")]
        Task<WebResult<ReportSortSavingModel>> SaveReportSortingGroupListFinishing(ReportSortSavingModel model);

        [ApiUrl("/finishing/groupbranches/changesort")]
        Task<WebResult<ReportSortSavingModel>> SaveReportSortingBranchListFinishing(ReportSortSavingModel model);

        /// <summary>
        /// Writes the setup of the same widget that GetExpectedCalvingGraph reads, under a /setup
        /// sub-route. Its result wraps EmpyWebResult instead of a graph model.
        /// </summary>
        [ApiUrl("/dashboardwidgets/setup")]
        Task<WebResult<EmpyWebResult>> SaveExpectedCalvingChartSetup(ExpectedCalvingSetup model);
    }
}
