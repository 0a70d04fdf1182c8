using ObroMex.Core.IProviders;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using MvvmCross;
using System.Threading.Tasks;


namespace ObroMex.Core.Services
{
    public class ApplicationContextService : IApplicationContextService
    {
        private bool _isListening;
        public bool IsOnBackground { get; set; }

        /// <summary>
        /// Push registration is skipped on a simulator; on a device it unregisters first so each
        /// start begins with a fresh registration.
        /// </summary>
        public async Task Init()
        {
            if (!Mvx.IoCProvider.Resolve<IApplicationProvider>().CheckIfSimulator())
            {
                await Mvx.IoCProvider.Resolve<IPushNotificationProvider>().UnRegisterFromPushService();
                await Mvx.IoCProvider.Resolve<IPushNotificationProvider>().RegisterToPushService();
            }
            await StartListening();
        }

        public async Task StartListening()
        {
            // The flag makes repeat calls no-ops, so the ticker and cache listener are started
            // only once.
            if(_isListening)
            {
                return;
            }

            // The flag is set before the await, so a second call made while the cache is still
            // starting returns at once.
            _isListening = true;
            Mvx.IoCProvider.Resolve<IIpTicker>().Start();

            await Mvx.IoCProvider.Resolve<ILocalCacheService>().StartListening();
        }



        public void StopListening()
        {
            if(!_isListening)
            {
                return;
            }

            Mvx.IoCProvider.Resolve<IIpTicker>().Stop();

            Mvx.IoCProvider.Resolve<ILocalCacheService>().StopListening();
            // The flag is cleared only after both listeners are stopped.
            _isListening = false;
        }

        public void UpdateDiscoveryInfo(string message, string IP) { }


    }
}
