/*
 * Exposes the report and list endpoints as typed HTTP calls that all follow one pattern: look up
 * the URL stored for the calling method's name, build query parameters or a body, and return the
 * HttpServiceInstance task unawaited. The list reads share ApiHelper.GetReportQueryParameters for
 * limit, filter and sort, and GetReport adds its own flags on top of that result. The sort-saving
 * calls PUT a ReportSortSavingModel to a fixed per-list URL, except SaveReportSorting, which
 * targets one report by its ReportUid. The only shared state is the dettacher created in the
 * constructor.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Chart.ExpectedCalving;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Requests;
using ObroMex.Core.Models.Responses;

namespace ObroMex.Core.Services.ApiServices
{
	public class ReportsAndListsApiService : IReportsAndListsApiService
	{
		AttributeDettacher<IReportsAndListsApiService> _dettacher;

		public ReportsAndListsApiService()
		{
			// The base URL is passed as a lambda, not a string, so this constructor itself reads
			// no BaseUrl value.
			_dettacher = AttributeDettacher<IReportsAndListsApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
		}

		public Task<WebResult<ErrorModelResult>> RemoveAnimalFromCulled(IsCulledRequests culledModel)
		{
			// CowId fills the {0} in the URL template and the whole request is also sent as the
			// body, so a null culledModel throws here before any call is made.
			var url = string.Format(_dettacher.GetUrl(nameof(RemoveAnimalFromCulled)), culledModel.CowId);

			return ApiHelper.HttpServiceInstance.PutAsync<IsCulledRequests, ErrorModelResult>(url, culledModel);
		}

		public Task<WebResult<ReportResponseModel>> GetAnimalsBreeding(string filter, int limit, string sort)
		{
			var url = _dettacher.GetUrl(nameof(GetAnimalsBreeding));

			// The arguments are reordered for the helper, which takes limit first, while callers
			// of this method pass filter, limit, sort.
			var queryParameter = ApiHelper.GetReportQueryParameters(limit, filter, sort);

			return ApiHelper.HttpServiceInstance.GetAsync<ReportResponseModel>(url, queryParameter, "result");
		}

		public Task<WebResult<ReportResponseModel>> GetAnimalsFinishing(string filter, int limit, string sort)
		{
			var url = _dettacher.GetUrl(nameof(GetAnimalsFinishing));

			var queryParameter = ApiHelper.GetReportQueryParameters(limit, filter, sort);

			return ApiHelper.HttpServiceInstance.GetAsync<ReportResponseModel>(url, queryParameter, "result");
		}

		public Task<WebResult<ReportResponseModel>> GetCulledBreeding(string filter, int limit, string sort)
		{
			var url = _dettacher.GetUrl(nameof(GetCulledBreeding));

			var queryParameter = ApiHelper.GetReportQueryParameters(limit, filter, sort);

			return ApiHelper.HttpServiceInstance.GetAsync<ReportResponseModel>(url, queryParameter, "result");
		}

		public Task<WebResult<ReportResponseModel>> GetCulledFinishing(string filter, int limit, string sort)
		{
			var url = _dettacher.GetUrl(nameof(GetCulledFinishing));

			var queryParameter = ApiHelper.GetReportQueryParameters(limit, filter, sort);

			return ApiHelper.HttpServiceInstance.GetAsync<ReportResponseModel>(url, queryParameter, "result");
		}

		/// <summary>
		/// The group lists take limit before filter, the reverse of the animal, culled and branch
		/// lists. Both orders end up in the same helper call.
		/// </summary>
		public Task<WebResult<ReportResponseModel>> GetGroupsBreeding(int limit, string filter, string sort)
		{
			var url = _dettacher.GetUrl(nameof(GetGroupsBreeding));

			var queryParameter = ApiHelper.GetReportQueryParameters(limit, filter, sort);

			return ApiHelper.HttpServiceInstance.GetAsync<ReportResponseModel>(url, queryParameter, "result");
		}

		public Task<WebResult<ReportResponseModel>> GetGroupsFinishing(int limit, string filter, string sort)
		{
			var url = _dettacher.GetUrl(nameof(GetGroupsFinishing));

			var queryParameter = ApiHelper.GetReportQueryParameters(limit, filter, sort);

			return ApiHelper.HttpServiceInstance.GetAsync<ReportResponseModel>(url, queryParameter, "result");
		}

		public Task<WebResult<ReportResponseModel>> GetBranchesFinishing(string filter, int limit, string sort)
		{
			var url = _dettacher.GetUrl(nameof(GetBranchesFinishing));

			var queryParameter = ApiHelper.GetReportQueryParameters(limit, filter, sort);

			return ApiHelper.HttpServiceInstance.GetAsync<ReportResponseModel>(url, queryParameter, "result");
		}

		public Task<WebResult<ReportResponseModel>> GetBranchGroupsFinishing(int entityId, string filter, int limit, string sort)
		{
			// entityId is formatted into the URL template, so the branch is selected by path while
			// filter, limit and sort still travel as query parameters.
			var url = string.Format(_dettacher.GetUrl(nameof(GetBranchGroupsFinishing)), entityId);

			var queryParameter = ApiHelper.GetReportQueryParameters(limit, filter, sort);

			return ApiHelper.HttpServiceInstance.GetAsync<ReportResponseModel>(url, queryParameter, "result");
		}

		public Task<WebResult<ReportResponseModel>> GetReport(int reportId, string filterColumnName, string filter, bool useDefaultFilter, int limit, string sort)
		{
			var url = string.Format(_dettacher.GetUrl(nameof(GetReport)), reportId);

			// The helper's dictionary is extended with Add, which throws on an existing key. It
			// must therefore not already contain isRefresh, useDefaultFilter, filterColumnName or
			// filterValue.
			var queryParameter = ApiHelper.GetReportQueryParameters(limit, filter, sort);
			queryParameter.Add("isRefresh", "false");

			// useDefaultFilter is only added when true; false leaves the key out rather than
			// sending "false".
			if (useDefaultFilter)
			{
				queryParameter.Add("useDefaultFilter", "true");
			}

			// Any non-null column name, even an empty one, adds that column plus a fixed
			// filterValue of true, giving e.g. filterColumnName=X&filterValue=true. A null name
			// adds neither key.
			if (filterColumnName != null)
			{
				queryParameter.Add("filterColumnName", filterColumnName);
				queryParameter.Add("filterValue", "true");
			}

			return ApiHelper.HttpServiceInstance.GetAsync<ReportResponseModel>(url, queryParameter, "result");
		}

		public Task<WebResult<ExpectedCalvingGraphResultModel>> GetExpectedCalvingGraph()
		{
			var url = _dettacher.GetUrl(nameof(GetExpectedCalvingGraph));

			// The graph is picked by a fixed name query parameter, not by the URL alone.
			var queryParameter = new Dictionary<string, string> { { "name", "ExpectedCalving" } };

			return ApiHelper.HttpServiceInstance.GetAsync<ExpectedCalvingGraphResultModel>(url, queryParameter, "result");
		}

		public Task<WebResult<ReportSortSavingModel>> SaveReportSorting(ReportSortSavingModel model)
		{
			// ReportUid fills the URL template and selects which report's sorting is saved; the
			// list-specific save methods below use fixed URLs with no id.
			var url = string.Format(_dettacher.GetUrl(nameof(SaveReportSorting)), model.ReportUid);

			return ApiHelper.HttpServiceInstance.PutAsync<ReportSortSavingModel, ReportSortSavingModel>(url, model, "result");
		}

		public Task<WebResult<ReportSortSavingModel>> SaveReportSortingAnimalListBreeding(ReportSortSavingModel model)
		{
			var url = _dettacher.GetUrl(nameof(SaveReportSortingAnimalListBreeding));

			return ApiHelper.HttpServiceInstance.PutAsync<ReportSortSavingModel, ReportSortSavingModel>(url, model, "result");
		}

		public Task<WebResult<ReportSortSavingModel>> SaveReportSortingAnimalListFinishing(ReportSortSavingModel model)
		{
			var url = _dettacher.GetUrl(nameof(SaveReportSortingAnimalListFinishing));

			return ApiHelper.HttpServiceInstance.PutAsync<ReportSortSavingModel, ReportSortSavingModel>(url, model, "result");
		}

		public Task<WebResult<ReportSortSavingModel>> SaveReportSortingCulledListBreeding(ReportSortSavingModel model)
		{
			var url = _dettacher.GetUrl(nameof(SaveReportSortingCulledListBreeding));

			return ApiHelper.HttpServiceInstance.PutAsync<ReportSortSavingModel, ReportSortSavingModel>(url, model, "result");
		}

		public Task<WebResult<ReportSortSavingModel>> SaveReportSortingCulledListFinishing(ReportSortSavingModel model)
		{
			var url = _dettacher.GetUrl(nameof(SaveReportSortingCulledListFinishing));

			return ApiHelper.HttpServiceInstance.PutAsync<ReportSortSavingModel, ReportSortSavingModel>(url, model, "result");
		}

		public Task<WebResult<ReportSortSavingModel>> SaveReportSortingGroupListBreeding(ReportSortSavingModel model)
		{
			var url = _dettacher.GetUrl(nameof(SaveReportSortingGroupListBreeding));

			return ApiHelper.HttpServiceInstance.PutAsync<ReportSortSavingModel, ReportSortSavingModel>(url, model, "result");
		}

		public Task<WebResult<ReportSortSavingModel>> SaveReportSortingGroupListFinishing(ReportSortSavingModel model)
		{
			var url = _dettacher.GetUrl(nameof(SaveReportSortingGroupListFinishing));

			return ApiHelper.HttpServiceInstance.PutAsync<ReportSortSavingModel, ReportSortSavingModel>(url, model, "result");
		}

		public Task<WebResult<ReportSortSavingModel>> SaveReportSortingBranchListFinishing(ReportSortSavingModel model)
		{
			var url = _dettacher.GetUrl(nameof(SaveReportSortingBranchListFinishing));

			return ApiHelper.HttpServiceInstance.PutAsync<ReportSortSavingModel, ReportSortSavingModel>(url, model, "result");
		}

		public Task<WebResult<EmpyWebResult>> SaveExpectedCalvingChartSetup(ExpectedCalvingSetup model)
		{
			var url = _dettacher.GetUrl(nameof(SaveExpectedCalvingChartSetup));

			// Like the sort saves, this is a PUT with "result", but the response is typed as
			// EmpyWebResult, so no saved setup is read back.
			return ApiHelper.HttpServiceInstance.PutAsync<ExpectedCalvingSetup, EmpyWebResult>(url, model, "result");
		}
	}
}
