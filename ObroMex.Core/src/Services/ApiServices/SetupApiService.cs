/*
 * Wraps the setup and system endpoints as typed HTTP calls: login authorization, EULA,
 * configuration, about, server upgrade, herds, outbox, premium trial, network configuration and
 * data sharing. Most methods look up the URL stored for their own name on the dettacher built in
 * the constructor and return the HttpServiceInstance task unawaited. RequestUpdateServerVersion is
 * the exception: it builds its URL from a separate IMS base URL and sends through PostIMSAsync. Of
 * the two data sharing calls, one posts a sign-in request and the other queries sign-in status by
 * a correlation id string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Compatibility;
using ObroMex.Core.Models.DataSharing;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Outbox;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.System.About;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.Models.System.Login;

namespace ObroMex.Core.Services.ApiServices
{
	public class SetupApiService : ISetupApiService
	{
		AttributeDettacher<ISetupApiService> _dettacher;

		public SetupApiService()
		{
			// As in the other API services, the base URL is supplied as a lambda rather than read
			// here.
			_dettacher = AttributeDettacher<ISetupApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
		}

		public Task<WebResult<AuthorizedModel>> GetLoginAuthorized()
		{
			var url = _dettacher.GetUrl(nameof(GetLoginAuthorized));
			return ApiHelper.HttpServiceInstance.GetAsync<AuthorizedModel>(url, null, "result");
		}

		public Task<WebResult<EulaModel>> GetEula()
		{
			var url = _dettacher.GetUrl(nameof(GetEula));
			return ApiHelper.HttpServiceInstance.GetAsync<EulaModel>(url, null, "result");
		}

		public Task<WebResult<EmpyWebResult>> UpdateEula(EulaModel eulaModel)
		{
			var url = _dettacher.GetUrl(nameof(UpdateEula));
			return ApiHelper.HttpServiceInstance.PostAsync<EulaModel, EmpyWebResult>(url, eulaModel);
		}

		public Task<WebResult<LoginModel>> GetConfiguration()
		{
			var url = _dettacher.GetUrl(nameof(GetConfiguration));
			return ApiHelper.HttpServiceInstance.GetAsync<LoginModel>(url, null, "result");
		}

		public Task<WebResult<AboutModel>> GetAbout()
		{
			var url = _dettacher.GetUrl(nameof(GetAbout));
			return ApiHelper.HttpServiceInstance.GetAsync<AboutModel>(url, null, "result");
		}

		public Task<WebResult<SoftwareBatchResponseModel>> RequestUpdateServerVersion(string version)
		{
			// The URL is built with the static GetUrlWith from GetImsBaseUrl, not from the BaseUrl
			// behind _dettacher.
			var url = AttributeDettacher<ISetupApiService>.GetUrlWith(ApiHelper.LoginServiceInstance.GetImsBaseUrl(), nameof(RequestUpdateServerVersion));

			// VersionType is hard-coded to "3" for every request; only Version comes from the
			// caller.
			var model = new SoftwareBatchModel()
			{
				Version = version,
				VersionType = "3"
			};

			return ApiHelper.HttpServiceInstance.PostIMSAsync<SoftwareBatchModel, SoftwareBatchResponseModel>(url, model);
		}

		public Task<WebResult<ServerUpgradeVersionModel>> ServerUpgradeCheck()
		{
			var url = _dettacher.GetUrl(nameof(ServerUpgradeCheck));

			// The check is a GET carrying a fixed projection=upgradeavailable query string.
			var queryString = new Dictionary<string, string>() { { "projection", "upgradeavailable" } };
			return ApiHelper.HttpServiceInstance.GetAsync<ServerUpgradeVersionModel>(url, queryString, "result");
		}

		public Task<WebResult<object>> ServerUpgrade()
		{
			var url = _dettacher.GetUrl(nameof(ServerUpgrade));
			// The upgrade is triggered by a PUT with a null body and an untyped object response.
			return ApiHelper.HttpServiceInstance.PutAsync<object, object>(url, null);
		}

		public Task<WebResult<HerdManagementModel>> GetThirdPartyModel()
		{
			var url = _dettacher.GetUrl(nameof(GetThirdPartyModel));
			return ApiHelper.HttpServiceInstance.GetAsync<HerdManagementModel>(url, null, "result");
		}

		public Task<WebResult<HerdsModel>> GetHerds()
		{
			var url = _dettacher.GetUrl(nameof(GetHerds));
			return ApiHelper.HttpServiceInstance.GetAsync<HerdsModel>(url, null, "result");
		}

		public Task<WebResult<OutboxModel>> GetOutboxModel()
		{
			var url = _dettacher.GetUrl(nameof(GetOutboxModel));
			// Unlike its neighbours, this read passes neither query parameters nor a "result"
			// argument.
			return ApiHelper.HttpServiceInstance.GetAsync<OutboxModel>(url);
		}

		public Task<WebResult<PremiumTrialStatusModel>> GetPremiumTrial()
		{
			var url = _dettacher.GetUrl(nameof(GetPremiumTrial));
			return ApiHelper.HttpServiceInstance.GetAsync<PremiumTrialStatusModel>(url, null, "result");
		}

		public Task<WebResult<PremiumTrialStatusModel>> EditPremiumTrial(PremiumTrialStatusModel premiumTrial)
		{
			var url = _dettacher.GetUrl(nameof(EditPremiumTrial));
			// Sends the whole trial status model by PUT and expects the same type back.
			return ApiHelper.HttpServiceInstance.PutAsync<PremiumTrialStatusModel, PremiumTrialStatusModel>(url, premiumTrial);
		}

		public Task<WebResult<NetworkConfigurationModel>> GetNetworkConfiguration()
		{
			var url = _dettacher.GetUrl(nameof(GetNetworkConfiguration));
			return ApiHelper.HttpServiceInstance.GetAsync<NetworkConfigurationModel>(url, null, "result");
		}

		public Task<WebResult<DataSharingSignInResponse>> SignInToDataSharing(DataSharingSignInRequest request)
		{
			var url = _dettacher.GetUrl(nameof(SignInToDataSharing));
			return ApiHelper.HttpServiceInstance.PostAsync<DataSharingSignInRequest, DataSharingSignInResponse>(url, request, "result");
		}

		public Task<WebResult<DataSharingSignInStatusResponse>> GetSignInToDataSharingStatus(string correlationId)
		{
			var url = _dettacher.GetUrl(nameof(GetSignInToDataSharingStatus));
			// correlationId goes into the query string unchanged; a null id is still added, since
			// Dictionary accepts null values.
			var queryParameter = new Dictionary<string, string>() { { "correlationId", correlationId } };
			return ApiHelper.HttpServiceInstance.GetAsync<DataSharingSignInStatusResponse>(url, queryParameter, "result");
		}
	}
}
