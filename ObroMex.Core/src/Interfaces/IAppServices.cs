/*
 * Hands out the app's shared services, platform providers and repositories from one object, so a
 * consumer needs only this one dependency to reach them all. Regions group the members in that
 * order: common services, then providers, then repositories.
 */
using ObroMex.Core.IProviders;
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.Interfaces
{
    public interface IAppServices
    {
        #region Common Services
        IMvxMessenger MvxMessenger { get; }

        IDataService DataService { get; }

        ILogService LogService { get; }

        ILoginService LoginService { get; }

        INetworkService NetworkService { get; }

        ICompatibilityService CompatibiltyService { get; }

        IApplicationContextService ApplicationContextService { get; }

        ILocalCacheService CacheService { get; }

        IWorkingListService WorkingListService { get; }

        ILocalizationService LocalizationService { get; }

        INavigationService NavigationService { get; }
        #endregion Common Services

        #region Providers
        IApplicationProvider ApplicationProvider { get; }

        INotifyUserProvider NotifyUserProvider { get; }

        IDeviceInfoProvider DeviceProvider { get; }

        /// <summary>
        /// This member is typed as IAnalyticService, which holds the analytic provider list. The
        /// member below it is the business-model-aware tracker.
        /// </summary>
        IAnalyticService AnalyticProvider { get; }

        IBizModelAnalyticService AnalyticBizModelProvider { get; }

        IBradarixProvider BradarixProvider { get; }

        IDebugTraceProvider DebugTraceProvider { get; }

        IDateTimeProvider DateTimeProvider { get; }

        IShareFileProvider ShareFileProvider { get; }
        #endregion

        #region Repositories
        /// <summary>
        /// IAppRepository carries UI state such as view models and menus. IBizModelRepository
        /// answers plan, package and role questions.
        /// </summary>
        IAppRepository AppRepository { get; }

        IBizModelRepository BizModelRepository { get; }
        #endregion Repositories
    }
}
