using ObroMex.Core.IProviders;
using ObroMex.Core.Infra;
using static ObroMex.Core.Infra.AppConsts;
using ObroMex.Core.Infra.Localisation;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Providers;
using ObroMex.Core.Repositories;
using ObroMex.Core.Services;
using MvvmCross;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.ViewModels;
using Syncfusion.Licensing;
using System.Threading.Tasks;
using ObroMex.Core.Observers.IP;
using ObroMex.Core.ViewModels;

namespace ObroMex.Core
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            Mvx.IoCProvider.RegisterSingleton<IDebugTraceProvider>(new DebugTraceProvider());

            // Every creatable type whose name ends in "Service" is registered lazily under each
            // interface it implements, so none is built until first resolved.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

            CreateMockFilesOnDebugOnly<Mock>();

            //Set The BlobCache
            Akavache.BlobCache.ApplicationName = "ObroMex";
            // The blob cache application name must be set before EnsureInitialized, because
            // initialisation uses it to place the cache.
            Akavache.BlobCache.EnsureInitialized();

            Mvx.IoCProvider.RegisterSingleton<IMvxTextProvider>(new DictionaryTextProvider());


            Mvx.IoCProvider.RegisterSingleton<IAppRepository>(new AppRepository());
            Mvx.IoCProvider.RegisterSingleton<IBizModelRepository>(new BizModelRepository());
            Mvx.IoCProvider.RegisterSingleton<IWorkingListService>(new WorkingListService());

            Mvx.IoCProvider.RegisterSingleton<IDevEnvAnalyticProvider>(new DevEnvAnalyticProvider());

            Mvx.IoCProvider.RegisterSingleton<ILocalizationService>(new LocalizationService());

            // Both observers are subscribed before the ticker is registered, so whoever resolves
            // IIpTicker gets one that already notifies them.
            var tickerService = new IpTicker();
            var ipIconObserver = new IpIconObserver();
            var baseUrlObserver = new BaseUrlObserver();
            tickerService.Subscribe(ipIconObserver);
            tickerService.Subscribe(baseUrlObserver);
            Mvx.IoCProvider.RegisterSingleton<IIpTicker>(tickerService);

            // Resolving IWandService here builds the lazy singleton and runs its Initialize during
            // startup, after the repositories above exist.
            Mvx.IoCProvider.Resolve<IWandService>().Initialize();

            // Blocks Initialize until localisation has loaded; the custom app start is registered
            // only after that, so it never runs without texts.
            Task.Run(async () =>
            {
                await Mvx.IoCProvider.Resolve<ILocalizationService>().InitializeAsync();
                RegisterCustomAppStart<AppStart>();
            }).Wait();
        }



        private void CreateMockFilesOnDebugOnly<T>()
        {
        }


    }
}
