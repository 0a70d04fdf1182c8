/*
 * Declares setup and system calls as asynchronous methods with ApiUrl routes. They cover login
 * authorization and configuration, the EULA, about information, server software batches and
 * upgrades, herd-management details, sync outbox state, the premium trial, network configuration
 * and data-sharing sign-in. Several pairs share one route, such as the EULA read and update.
 * Because ApiUrl carries only a path, those members differ only in name, parameters and return
 * type.
 */
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Compatibility;
using ObroMex.Core.Models.DataSharing;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Outbox;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.System.About;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.Models.System.Login;

namespace ObroMex.Core.Interfaces.ApiServices
{
    public interface ISetupApiService
    {
        [ApiUrl("/v2/auth/login")]
        Task<WebResult<AuthorizedModel>> GetLoginAuthorized();

        [ApiUrl("/v2/auth/eula")]
        Task<WebResult<EulaModel>> GetEula();

        [ApiUrl("/v2/auth/eula")]
        Task<WebResult<EmpyWebResult>> UpdateEula(EulaModel eulaModel);

        [ApiUrl("/v4/auth/configuration")]
        Task<WebResult<LoginModel>> GetConfiguration();

        [ApiUrl("/v2/system/about")]
        Task<WebResult<AboutModel>> GetAbout();

        [ApiUrl("/SoftwareBatch")]
        Task<WebResult<SoftwareBatchResponseModel>> RequestUpdateServerVersion(string version);

        [ApiUrl("/server/upgrade")]
        Task<WebResult<ServerUpgradeVersionModel>> ServerUpgradeCheck();

        /// <summary>
        /// Shares /server/upgrade with ServerUpgradeCheck. The check returns
        /// ServerUpgradeVersionModel, while this call returns an untyped object payload.
        /// </summary>
        [ApiUrl("/server/upgrade")]
        Task<WebResult<object>> ServerUpgrade();

        [ApiUrl("/system/herdmanagement")]
        Task<WebResult<HerdManagementModel>> GetThirdPartyModel();

        [ApiUrl("/system/herdmanagement/herds")]
        Task<WebResult<HerdsModel>> GetHerds();

        [ApiUrl("/server/sync")]
        Task<WebResult<OutboxModel>> GetOutboxModel();

        [ApiUrl("/auth/premiumtrial")]
        Task<WebResult<PremiumTrialStatusModel>> GetPremiumTrial();

        /// <summary>
        /// The edit goes to the v2 route, while GetPremiumTrial reads from the unversioned
        /// /auth/premiumtrial; both use PremiumTrialStatusModel.
        /// </summary>
        [ApiUrl("/v2/auth/premiumtrial")]
        Task<WebResult<PremiumTrialStatusModel>> EditPremiumTrial(PremiumTrialStatusModel premiumTrial);

        [ApiUrl("/v2/auth/network/configuration")]
        Task<WebResult<NetworkConfigurationModel>> GetNetworkConfiguration();
        
        [ApiUrl("/datasharing/signin")]
        Task<WebResult<DataSharingSignInResponse>> SignInToDataSharing(DataSharingSignInRequest request);
        
        /// <summary>
        /// Shares the sign-in route with SignInToDataSharing but takes only a string correlationId.
        /// It returns a status response type distinct from the sign-in response.
        /// </summary>
        [ApiUrl("/datasharing/signin")]
        Task<WebResult<DataSharingSignInStatusResponse>> GetSignInToDataSharingStatus(string correlationId);
    }
}
