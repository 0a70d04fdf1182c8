/*
 * Gives one object through which callers reach the app's services, each obtained from the
 * MvvmCross IoC container. Every property passes its own backing field to GetIocDependcy by
 * reference, so the first read resolves and stores the service and later reads return the stored
 * instance. Nothing is resolved in the constructor, so an AppServices can be created before all
 * registrations exist, as long as each property is read only after its service is registered.
 */
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.Infra
{
    /// <summary>
    /// Application services.
    /// </summary>
    public class AppServices : IAppServices
    {
        /// <summary>
        /// Backing caches for the properties below; each stays null until its property is first
        /// read and the container can supply the service.
        /// </summary>
        private IApplicationProvider _applicationProvider;
        private IDataService _dataService;
        private INotifyUserProvider _notifyUserProvider;
        private ILogService _logService;
        private ILoginService _loginService;
        private INetworkService _networkService;
        private IDeviceInfoProvider _deviceProvider;
        private ICompatibilityService _compatibiltyService;
        private IAppRepository appRepository;
        private IApplicationContextService _applicationContextService;
        private IAnalyticService _analyticProvider;
        private IBizModelRepository _bizModelRepository;
        private IBizModelAnalyticService _analyticBizModelProvider;
        private IMvxMessenger _mvxMessenger;
        private ILocalCacheService _cacheService;
        private IBradarixProvider _dugfenderProvide;
        private IDebugTraceProvider _debugTraceProvider;
        private IDateTimeProvider _dateTimeProvider;
        private IShareFileProvider _shareFileProvider;
        private IWorkingListService _workingListService;
        private ILocalizationService _localizationService;
        private INavigationService _navigationService;

        /// <summary>
        /// Writes through the ref parameter, so the caller's field becomes the cache. TryResolve
        /// leaves member null when the type is not registered; then null is returned and the next
        /// call tries again instead of remembering the failure.
        /// </summary>
        public static T GetIocDependcy<T>(ref T member) where T : class
        {
            if (member == null)
            {
                Mvx.IoCProvider.TryResolve(out member);
            }

            return member;
        }

        /// <summary>
        /// Uncached variant: asks the container on every call and stores nothing.
        /// </summary>
        public static T GetIocDependcy<T>() where T : class => Mvx.IoCProvider.Resolve<T>();

        /// <summary>
        /// ApplicationProvider, for example, resolves on its first read and returns the same cached
        /// instance on the second.
        /// </summary>
        public IApplicationProvider ApplicationProvider => GetIocDependcy(ref _applicationProvider);

        public IDataService DataService => GetIocDependcy(ref _dataService);

        public INotifyUserProvider NotifyUserProvider => GetIocDependcy(ref _notifyUserProvider);

        public ILogService LogService => GetIocDependcy(ref _logService);

        public ILoginService LoginService => GetIocDependcy(ref _loginService);

        public INetworkService NetworkService => GetIocDependcy(ref _networkService);

        public IDeviceInfoProvider DeviceProvider => GetIocDependcy(ref _deviceProvider);

        public ICompatibilityService CompatibiltyService => GetIocDependcy(ref _compatibiltyService);

        public IAppRepository AppRepository => GetIocDependcy(ref appRepository);

        public IApplicationContextService ApplicationContextService => GetIocDependcy(ref _applicationContextService);

        public IAnalyticService AnalyticProvider => GetIocDependcy(ref _analyticProvider);

        public IBizModelRepository BizModelRepository => GetIocDependcy(ref _bizModelRepository);

        public IBizModelAnalyticService AnalyticBizModelProvider => GetIocDependcy(ref _analyticBizModelProvider);

        public IMvxMessenger MvxMessenger => GetIocDependcy(ref _mvxMessenger);

        public ILocalCacheService CacheService => GetIocDependcy(ref _cacheService);

        /// <summary>
        /// The property name and its backing field name differ; _dugfenderProvide is the field that
        /// holds this cache.
        /// </summary>
        public IBradarixProvider BradarixProvider => GetIocDependcy(ref _dugfenderProvide);

        public IDebugTraceProvider DebugTraceProvider => GetIocDependcy(ref _debugTraceProvider);

        public IDateTimeProvider DateTimeProvider => GetIocDependcy(ref _dateTimeProvider);

        public IShareFileProvider ShareFileProvider => GetIocDependcy(ref _shareFileProvider);

        public IWorkingListService WorkingListService => GetIocDependcy(ref _workingListService);

        public ILocalizationService LocalizationService => GetIocDependcy(ref _localizationService);

        public INavigationService NavigationService => GetIocDependcy(ref _navigationService);
    }
}
