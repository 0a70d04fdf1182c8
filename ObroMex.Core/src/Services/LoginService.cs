/*
 * Holds the signed-in user's credentials, farm id, environment and server base URL, and runs login
 * and logout. The constructor starts AsyncInitializer, which restores these values from the secure
 * and user-account caches in parallel, sets the IP ticker flag and, if no base URL was cached,
 * derives one from the environment. Login checks authorization, then fetches configuration, herds
 * and EULA in parallel; on success it stores LoginData, applies role-based restrictions, sets the
 * farm mode, loads localization and sorting-gate metadata, and caches the logged-in flag. Logout
 * undoes this, clears the cache and navigates away. The environment setters keep AppEnvironment,
 * BaseUrl and the cache in step.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.System.Login;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.ViewModels.Account;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObroMex.Core.Services
{
    public class LoginService : ILoginService, IAsyncInitializationSupport
    {

        /// <summary>
        /// External users are view-only; false when there is no login data or user.
        /// </summary>
        public bool IsViewOnlyUser => LoginData?.User?.FarmRole == FarmRole.ExternalUser;
        readonly ILogService _logService = Mvx.IoCProvider.Resolve<ILogService>();
        private EnvironmentMode _appEnvironment;

        public LoginService()
        {
            // Started in the constructor and exposed so callers can await it before reading the
            // restored properties.
            AsyncInitializer = GetAsyncInitializer();
        }

        private async Task GetAsyncInitializer()
        {
            // The eight reads run concurrently and each task writes a different property;
            // credentials and the login flag come from the secure cache, the rest from the
            // user-account cache.
            var task1 = Task.Run(async () => { var res = await CacheHelper.GetObject("UserLoggedIn", () => false, CacheType.Secure, false); IsUserLoggedIn = res; });
            var task2 = Task.Run(async () => { var res = await CacheHelper.GetObject("UserName", () => "", CacheType.Secure, false); UserName = res; });
            var task3 = Task.Run(async () => { var res = await CacheHelper.GetObject("Password", () => "", CacheType.Secure, false); Password = res; });
            var task4 = Task.Run(async () => { var res = await CacheHelper.GetObject("FarmId", () => "", CacheType.Secure, false); FarmId = res; });
            var task5 = Task.Run(async () => { var res = await CacheHelper.GetObject("baseUrl", () => "", CacheType.UserAccount, false); BaseUrl = res; });
            var task6 = Task.Run(async () =>
            {
                // Without a cached value the default is Dev in dev builds and Prod otherwise, with
                // Beta passed as the fallback; assigning through AppEnvironment also reconfigures
                // analytics log providers.
                var res = await CacheHelper.GetObject("AppEnvironment", () => (AppConsts.IsDevMode() ? EnvironmentMode.Dev : EnvironmentMode.Prod), CacheType.UserAccount, false, EnvironmentMode.Beta);
                AppEnvironment = res;
            });
            var task7 = Task.Run(async () => { var res = await CacheHelper.GetObject("AppVerbosityLevel", () => (VerbosityLevel.Info), CacheType.UserAccount, false, VerbosityLevel.Info); AppVerbosityLevel = res; });
            var task8 = Task.Run(async () => { var res = await CacheHelper.GetObject("FarmModePlan", () => FarmMode.Dairy, CacheType.UserAccount, false, FarmMode.Dairy); FarmModePlan = res; });
            await Task.WhenAll(task1, task2, task3, task4, task5, task6, task7, task8);


            var ipTicker = Mvx.IoCProvider.Resolve<IIpTicker>();
            // Direct-IP ticking defaults to enabled when nothing is cached.
            var isEnable = await CacheHelper.GetObject<bool>("DirectIpEnabled", cacheType: CacheType.UserAccount, fallBackValue: true);
            ipTicker.IsEnable = isEnable;

            // Runs only after all cached reads finish, because InitBaseUrlAsync depends on
            // AppEnvironment.
            if (string.IsNullOrEmpty(BaseUrl))
            {
                await InitBaseUrlAsync();
            }
        }

        public string UserLanguageCode { get; set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public string FarmId { get; private set; }
        public string BaseUrl { get; private set; }

        public EnvironmentMode AppEnvironment
        {
            get => _appEnvironment;
            private set
            {
                _appEnvironment = value;
                // Every assignment, including the one during initialization, pushes the new
                // environment to the analytics service's default log providers.
                AppServices.GetIocDependcy<IBizModelAnalyticService>().SetDefaultLogProviders(_appEnvironment);
            }
        }
        public VerbosityLevel AppVerbosityLevel { get; private set; }
        public DiscoveryModel DiscoveryModel { get; private set; }
        public EulaModel Eula { get; private set; }
        public FarmMode FarmModePlan { get; private set; }

        public LoginModel LoginData { get; set; }
        public SortingGateMetaDataModel SortingGateMetaData { get; set; }
        
        public string DeviceToken { get; set; }

        /// <summary>
        /// Upper-case farm id, an underscore, then the upper-case user name with spaces removed;
        /// e.g. farm "abc" and user "Jo Ann" give "ABC_JOANN". FarmId and UserName must be
        /// non-null.
        /// </summary>
        public string TagDistributeAlertPush => $"{FarmId.ToUpper()}_{UserName.Replace(" ", "").ToUpper()}";
        public string TagTrialPlanPush => $"{TagDistributeAlertPush}_Trial";

        public bool IsUserLoggedIn { get; private set; }
        public FarmMode? ForceFarmMode { get; set; }
        public Task AsyncInitializer { get; }

        #region Setup

        public string GetReverseProxyBaseUrl()
        {
            // Unknown environments give null, which SetReverseProxyBaseUrl and SetEnvironmentMode
            // then store as BaseUrl.
            switch (AppEnvironment)
            {
                case EnvironmentMode.Beta:
                    return "https://rp-beta.example/ReverseProxy/rest/api";
                case EnvironmentMode.Prod:
                    return "https://rp.example/ReverseProxy/rest/api";
                case EnvironmentMode.Dev:
                    return "https://rp-dev.example/ReverseProxy/rest/api";
                default:
                    return null;
            }
        }

        public string GetImsBaseUrl()
        {
            switch (AppEnvironment)
            {
                case EnvironmentMode.Beta:
                    return "https://ims-beta-api.example/api/v2";
                case EnvironmentMode.Prod:
                    return "https://ims-prod-api.example/api/v2";
                case EnvironmentMode.Dev:
                    return "https://ims-dev-api.example/api/v2";
                default:
                    return null;
            }
        }
        public async Task SetLocalSetting(string userName, string password, string farmId)
        {
            Password = password;
            UserName = userName;
            // The farm id is kept in lower case, so "AbC" becomes "abc".
            FarmId = farmId.ToLower();
            var task1 = CacheHelper.InsertObject("UserName", UserName, CacheType.Secure, false);
            var task2 = CacheHelper.InsertObject("Password", Password, CacheType.Secure, false);
            var task3 = CacheHelper.InsertObject("FarmId", FarmId, CacheType.Secure, false);
            // The current base URL, environment and verbosity are saved along with the
            // credentials, even when they did not change.
            var task4 = CacheHelper.InsertObject("baseUrl", BaseUrl, CacheType.UserAccount, false);
            var task5 = CacheHelper.InsertObject("AppEnvironment", AppEnvironment, CacheType.UserAccount, false);
            var task6 = CacheHelper.InsertObject("AppVerbosityLevel", AppVerbosityLevel, CacheType.UserAccount, false);
            await Task.WhenAll(task1, task2, task3, task4, task5, task6);
            // An empty URL is derived from the environment, which also re-caches AppEnvironment.
            if (string.IsNullOrEmpty(BaseUrl))
            {
                await InitBaseUrlAsync();
            }
        }

        private async Task InitBaseUrlAsync()
        {
            // Each known environment is reapplied as is and any other value falls back to Dev;
            // SetEnvironmentMode then recomputes and caches the reverse-proxy URL.
            switch (AppEnvironment)
            {
                case EnvironmentMode.Beta:
                    await SetEnvironmentMode(EnvironmentMode.Beta);
                    break;
                case EnvironmentMode.Prod:
                    await SetEnvironmentMode(EnvironmentMode.Prod);
                    break;
                case EnvironmentMode.Dev:
                    await SetEnvironmentMode(EnvironmentMode.Dev);
                    break;
                default:
                    await SetEnvironmentMode(EnvironmentMode.Dev);
                    break;

            }
        }

        private async Task SetFarmMode(FarmMode farmMode)
        {
            // When ForceFarmMode is set it overrides the server's mode in memory, while the cache
            // receives the mode passed in.
            FarmModePlan = ForceFarmMode ?? farmMode;
            await CacheHelper.InsertObject("FarmModePlan", farmMode, CacheType.UserAccount, false);
        }

        #endregion
        #region Authentication

        public async Task<WebResult<LoginModel>> Login()
        {
            var successLogin = false;
            var logService = AppServices.GetIocDependcy<ILogService>();
            var dataService = AppServices.GetIocDependcy<IDataService>();
            var bizModelRepo = AppServices.GetIocDependcy<IBizModelRepository>();
            var raygunProvider = AppServices.GetIocDependcy<IRaygunProvider>();
            var localizationService = AppServices.GetIocDependcy<ILocalizationService>();
            var analyticsWrapperService = AppServices.GetIocDependcy<IBizModelAnalyticService>();
            var analyticService = AppServices.GetIocDependcy<IAnalyticService>();

            // Combines user, farm and environment, e.g. "jo_abc_Prod", and is set as the log
            // service's user string and the reporting provider's identifier.
            var analyticsId = $"{UserName}_{FarmId}_{AppEnvironment}";

            if (!string.IsNullOrEmpty(analyticsId))
            {
                logService.SetDeviceString("$user", analyticsId);
                raygunProvider.SetIdentifier(analyticsId);
            }

            logService.Info("LOGIN", $"Try Login...");
            var resConfiguration = new WebResult<LoginModel>();

            // Configuration is requested only when the server reports the user as authorized;
            // otherwise successLogin stays false.
            var resLoginAuthorized = await dataService.GetLoginAuthorized();
            if (resLoginAuthorized.HasData && resLoginAuthorized.Data.Authorized)
            {
                // The three requests run concurrently; herds only seed third-party search prefixes
                // and the EULA is fetched only when required, so neither decides the login
                // outcome.
                var taskGetConfiguation = Task.Run(async () => { resConfiguration = await dataService.GetConfiguration(); });
                var taskGetHerds = Task.Run(async () =>
                {
                    var herdsResponse = await dataService.GetHerds();
                    if (!herdsResponse.HasError && herdsResponse.HasData)
                    {
                        bizModelRepo.InitSupportThirdPartySearchPrefix(herdsResponse.Data?.Herds);
                    }

                });

                var taskGetEula = Task.Run(async () => {
                    if (resLoginAuthorized.Data.IsEulaRequired)
                    {
                        var res = await dataService.GetEula(); if (!res.HasError) { Eula = res.Data; }
                    }

                });
                await Task.WhenAll(taskGetConfiguation, taskGetHerds, taskGetEula);

                // Only a successful configuration with data counts as a login.
                if (!resConfiguration.HasError && resConfiguration.HasData)
                {
                    LoginData = resConfiguration.Data;
                    // LED operation stays on only if the server enabled and supports it and the
                    // repository is not in suspend mode; external users then lose both LED and
                    // sorting.
                    LoginData.IsLedOperationEnabled = LoginData.IsLedOperationEnabled && LoginData.IsLedOperationSupported && !bizModelRepo.IsSuspendMode;
                    if (LoginData.User.FarmRole == FarmRole.ExternalUser)
                    {
                        LoginData.IsLedOperationEnabled = false;
                        LoginData.IsSortingEnabled = false;
                    }

                    // Awaited before the parallel steps so FarmModePlan is already set when they
                    // run.
                    await SetFarmMode(LoginData.FarmMode);

                    // The continuation sets the analytics plan only after the beef application
                    // mode is initialized, so it sees the updated repository.
                    var taskFarmModeSetup = Task.Run(() => { bizModelRepo.InitBeefApplicationMode(LoginData?.BizModeParameters); })
                        .ContinueWith(task => { analyticsWrapperService.SetBizModelPlan(bizModelRepo); }); ;

                    var taskLanguage = Task.Run(async () =>
                    {
                        // A cached language choice takes priority over the messaging language from
                        // the server.
                        var cacheLanguage = await CacheHelper.GetObject<string>("UserLanguage", cacheType: CacheType.UserAccount);
                        if (string.IsNullOrEmpty(cacheLanguage))
                        {
                            cacheLanguage = resConfiguration.Data.User.MessagingLanguage;
                        }
                        localizationService.LoadTextProvider(cacheLanguage, resConfiguration.Data.FarmMode);
                    });

                    var taskSortingGate = Task.Run(async () =>
                    {
                        // Sorting metadata is fetched only if sorting is still enabled after the
                        // external-user check.
                        if (LoginData.IsSortingEnabled)
                        {
                            var res = await dataService.GetSortingGateMetaData();
                            if (!res.HasError && res.HasData)
                            {
                                SortingGateMetaData = res.Data;
                            }
                        }

                    });
                    analyticService.SetAnalyticHeader();
                    // successLogin becomes true only after language, farm-mode setup and sorting
                    // metadata have all completed.
                    await Task.WhenAll(taskLanguage, taskFarmModeSetup, taskSortingGate);
                    successLogin = true;
                }
                else
                {
                    _logService.Warn("LOGIN", "GetConfiguration failed");
                }
            }

            if (successLogin)
            {
                _logService.Info("LOGIN", "Logged In");
                // The user model's Password and UserId are left out when the login data is written
                // to the log.
                var propertiesToSkip = new List<System.Reflection.PropertyInfo> { typeof(UserModel).GetProperty(nameof(UserModel.Password)), typeof(UserModel).GetProperty(nameof(UserModel.UserId)) };
                _logService.Info("LOGIN", "LoginData:\n" + LoginData.AsString("\n", propertiesToSkip));

                IsUserLoggedIn = true;
                await CacheHelper.InsertObject("UserLoggedIn", IsUserLoggedIn, CacheType.Secure, false);
            }
            else
            {
                // On either failure path the returned result carries the authorization call's
                // error message, status, bodies and URL, recorded as a GET.
                resConfiguration.HandleFailure(null, errorMessage: resLoginAuthorized.ErrorMessage, statusCode: resLoginAuthorized.StatusCode,
                    requestBody: resLoginAuthorized.RequestBody, responeseBody: resLoginAuthorized.ResponeseBody,
                     url: resLoginAuthorized.Url, method: "GET");
            }
            return resConfiguration;
        }

        public async Task Logout(bool isLogoutUserIntended = false)
        {
            // Listening stops first; push unregistration is skipped on simulators.
            Mvx.IoCProvider.Resolve<IApplicationContextService>().StopListening();
            _logService.Info("LOGIN", "Stopped listening");

            if (!Mvx.IoCProvider.Resolve<IApplicationProvider>().CheckIfSimulator())
            {
                //Disable Messaging
                await Mvx.IoCProvider.Resolve<IPushNotificationProvider>().UnRegisterFromPushService();
                _logService.Info("LOGIN", "Unregistered from push service");
            }
            // The logged-in flag is cleared in memory and cache and the login data dropped; the
            // cached password is overwritten only when isLogoutUserIntended is true.
            IsUserLoggedIn = false;
            await CacheHelper.InsertObject("UserLoggedIn", IsUserLoggedIn, CacheType.Secure, false);
            LoginData = null;
            if (isLogoutUserIntended)
            {
                Password = string.Empty;
                await CacheHelper.InsertObject("Password", string.Empty, CacheType.Secure, false);
            }

            await CacheHelper.ClearCache();
            var mainVm = Mvx.IoCProvider.Resolve<IAppRepository>().MainVm;
            // An existing main view model closes itself; without one the app navigates straight to
            // the login view.
            if (mainVm != null)
            {
                await mainVm.CloseMainViewModel();
            }
            else
            {
                await Mvx.IoCProvider.Resolve<INavigationService>().NavigateToView<LoginViewModel>();
            }
            _logService.Info("LOGIN", "Logout");
        }

        #endregion

        #region SetNetworkMode

        /// <summary>
        /// With saveToCache false the new URL lasts only for the current session.
        /// </summary>
        public async Task SetBaseUrl(string url, bool saveToCache)
        {
            BaseUrl = url;
            if (saveToCache)
            {
                await CacheHelper.InsertObject("baseUrl", BaseUrl, CacheType.UserAccount, false);
            }
        }

        public async Task SetReverseProxyBaseUrl()
        {
            // Derived from the current AppEnvironment and always written to the cache, even when
            // null.
            BaseUrl = GetReverseProxyBaseUrl();
            await CacheHelper.InsertObject("baseUrl", BaseUrl, CacheType.UserAccount, false);
        }

        public async Task SetLastDiscoveryMessage(DiscoveryModel discoveryModel)
        {
            DiscoveryModel = discoveryModel;
            // Kept in memory and in the user-account cache; GetAsyncInitializer does not restore
            // it.
            await CacheHelper.InsertObject("DiscoveryModel", discoveryModel, CacheType.UserAccount, false);
        }

        public string GetPushNotificationConnectionString()
        {
            // Beta shares the dev connection; unknown environments fall back to prod.
            switch (AppEnvironment)
            {
                case EnvironmentMode.Prod:
                    return "Endpoint=sb://notification-prod.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_PROD_SHARED_ACCESS_KEY";
                case EnvironmentMode.Beta:
                case EnvironmentMode.Dev:
                    return "Endpoint=sb://notification-dev.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_DEV_SHARED_ACCESS_KEY";
                default:
                    return "Endpoint=sb://notification-prod.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_PROD_SHARED_ACCESS_KEY";
            }
        }

        public string GetPushNotificationHubName()
        {
            // Beta shares the dev hub; unknown environments fall back to the prod hub.
            switch (AppEnvironment)
            {
                case EnvironmentMode.Prod:
                    return "NotificationProd";
                case EnvironmentMode.Beta:
                case EnvironmentMode.Dev:
                    return "NotificationDev";
                default:
                    return "NotificationProd";
            }
        }

        /// <summary>
        /// The environment is set and cached first so that GetReverseProxyBaseUrl uses the new
        /// value before the URL is stored.
        /// </summary>
        public async Task SetEnvironmentMode(EnvironmentMode environmentMode)
        {
            AppEnvironment = environmentMode;
            await CacheHelper.InsertObject("AppEnvironment", AppEnvironment, CacheType.UserAccount, false);
            var url = GetReverseProxyBaseUrl();
            await SetBaseUrl(url, true);
        }

        #endregion

    }
}
