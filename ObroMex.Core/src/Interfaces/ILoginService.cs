/*
 * Holds the login session: credentials, farm id, environment, verbosity, EULA, farm mode, push
 * tags, device token and URLs, plus login and logout. Base, reverse proxy and IMS URLs are read
 * separately. Discovery messages and the environment mode are stored asynchronously, and
 * AsyncInitializer comes from IAsyncInitializationSupport.
 */
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.System.Login;

namespace ObroMex.Core.Interfaces
{
    public interface ILoginService:IAsyncInitializationSupport
    {
        string UserName { get; }

        string Password { get; }

        string FarmId { get; }

        EnvironmentMode AppEnvironment { get; }

        VerbosityLevel AppVerbosityLevel { get; }

        EulaModel Eula { get; }

        FarmMode FarmModePlan { get; }

        string TagDistributeAlertPush { get; } 

        string TagTrialPlanPush { get; }
        
        string DeviceToken { get; set; }

        string BaseUrl { get; }

        bool IsUserLoggedIn { get; }

        LoginModel LoginData { get; set; }

        SortingGateMetaDataModel SortingGateMetaData { get; set; }

        DiscoveryModel DiscoveryModel { get; }

        FarmMode? ForceFarmMode { get; set; }

        Task SetLocalSetting(string userName, string password, string farmId);

        /// <summary>
        /// Takes no arguments, so it works from the user name, password and farm id already held,
        /// such as those stored by SetLocalSetting.
        /// </summary>
        Task<WebResult<LoginModel>> Login();

        Task Logout(bool isLogoutUserIntended = false);

        /// <summary>
        /// saveToCache defaults to true, so the URL is cached unless the caller opts out.
        /// </summary>
        Task SetBaseUrl(string url, bool saveToCache = true);

        string GetReverseProxyBaseUrl();

        string GetImsBaseUrl();
        
        Task SetReverseProxyBaseUrl();

        Task SetLastDiscoveryMessage(DiscoveryModel lastDiscoveryMessage);

        string GetPushNotificationConnectionString();

        string GetPushNotificationHubName();
        
        Task SetEnvironmentMode(EnvironmentMode environmentMode);

        bool IsViewOnlyUser { get; }
    }
}
