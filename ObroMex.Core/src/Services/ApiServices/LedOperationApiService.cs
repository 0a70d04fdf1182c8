/*
 * Wraps the LED operation endpoints as typed HTTP calls. Each method asks the shared dettacher for
 * the URL registered under its own name, formats an id into it where needed, and returns the
 * ApiHelper.HttpServiceInstance task without awaiting it. The dettacher built in the constructor
 * is the only state the methods share. The methods differ only in the HTTP verb and in their
 * request and response types.
 */
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Led;
using ObroMex.Core.Models.LedLightning;
using ObroMex.Core.Models.LedLightning.API;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.WorkingList.ApiModels;

namespace ObroMex.Core.Services.ApiServices
{
	public class LedOperationApiService : ILedOperationApiService
	{
		/// <summary>
		/// The dettacher looks URLs up by method name through nameof, so renaming a method changes
		/// the key used for the lookup.
		/// </summary>
		AttributeDettacher<ILedOperationApiService> _dettacher;

		public LedOperationApiService()
		{
			// The base URL is handed over as a lambda rather than a string, so this constructor
			// does not read LoginServiceInstance.BaseUrl itself.
			_dettacher = AttributeDettacher<ILedOperationApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
		}

		public Task<WebResult<ErrorModelResult>> TurnOnLed(TurnOnLedModel turnOnLedModel)
		{
			var url = _dettacher.GetUrl(nameof(TurnOnLed));

			return ApiHelper.HttpServiceInstance.PostAsync<TurnOnLedModel, ErrorModelResult>(url, turnOnLedModel, "result");
		}

		public Task<WebResult<ErrorModelResult>> TurnOffLed(TurnOffLedModel turnOffLedModel)
		{
			var url = _dettacher.GetUrl(nameof(TurnOffLed));

			return ApiHelper.HttpServiceInstance.PostAsync<TurnOffLedModel, ErrorModelResult>(url, turnOffLedModel, "result");
		}

		public Task<WebResult<ErrorModelResult>> SetGlobalLedOperationStatus(LedOperationActivationModel model)
		{
			var url = _dettacher.GetUrl(nameof(SetGlobalLedOperationStatus));

			// The body is declared as object rather than LedOperationActivationModel, and unlike
			// the POST calls above, no "result" argument is passed.
			return ApiHelper.HttpServiceInstance.PutAsync<object, ErrorModelResult>(url, model);
		}

		public Task<WebResult<LedOperationActivationModel>> GetGlobalLedOperationStatus()
		{
			var url = _dettacher.GetUrl(nameof(GetGlobalLedOperationStatus));

			return ApiHelper.HttpServiceInstance.GetAsync<LedOperationActivationModel>(url);
		}

		public Task<WebResult<LedWorkingListResult>> GetLedTasks()
		{
			var url = _dettacher.GetUrl(nameof(GetLedTasks));

			return ApiHelper.HttpServiceInstance.GetAsync<LedWorkingListResult>(url);
		}

		public Task<WebResult<ReportListModel>> GetLedReportList()
		{
			var url = _dettacher.GetUrl(nameof(GetLedReportList));

			return ApiHelper.HttpServiceInstance.GetAsync<ReportListModel>(url, null, "result");
		}

		public Task<WebResult<EmpyWebResult>> DeleteLedTask(int workingListId)
		{
			// The looked-up URL is a format template, and string.Format puts workingListId into
			// its {0}. For example, a template ending in tasks/{0} with id 7 gives tasks/7, while
			// a template without {0} would silently drop the id.
			var url = string.Format(_dettacher.GetUrl(nameof(DeleteLedTask)), workingListId);

			return ApiHelper.HttpServiceInstance.DeleteAsync<EmpyWebResult>(url, null);
		}

		public Task<WebResult<LedReportApiModel>> GetLedLightningReport()
		{
			var url = _dettacher.GetUrl(nameof(GetLedLightningReport));

			return ApiHelper.HttpServiceInstance.GetAsync<LedReportApiModel>(url, null, "result");
		}

		public Task<WebResult<EmpyWebResult>> ToggleLedTaskEnabled(int ledTaskId, LedTaskEnabledModel model)
		{
			var url = string.Format(_dettacher.GetUrl(nameof(ToggleLedTaskEnabled)), ledTaskId);

			return ApiHelper.HttpServiceInstance.PutAsync<LedTaskEnabledModel, EmpyWebResult>(url, model);
		}

		public Task<WebResult<LedWorkingListApiModel>> CreateNewLedTask(LedWorkingListApiModel ledTaskModel)
		{
			var url = _dettacher.GetUrl(nameof(CreateNewLedTask));

			return ApiHelper.HttpServiceInstance.PostAsync<LedWorkingListApiModel, LedWorkingListApiModel>(url, ledTaskModel);
		}

		public Task<WebResult<LedWorkingListApiModel>> EditLedTask(LedWorkingListApiModel workingList)
		{
			// The id in the URL comes from the model itself, so a null workingList throws before
			// any request is made; the same model is also sent as the PUT body.
			var url = string.Format(_dettacher.GetUrl(nameof(EditLedTask)), workingList.Id);

			return ApiHelper.HttpServiceInstance.PutAsync<LedWorkingListApiModel, LedWorkingListApiModel>(url, workingList);
		}
	}
}
