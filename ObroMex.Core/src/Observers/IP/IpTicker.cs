/*
 * Decides whether the app talks to a direct local IP or to the reverse proxy, and broadcasts the
 * chosen address as a string to every subscribed observer. Start hooks Wi-Fi quality changes and
 * schedules a first check. Good Wi-Fi triggers an attempt to go direct, while poor Wi-Fi reverts
 * to the proxy if direct mode is active. A direct IP comes from the cached last address if it
 * answers, otherwise from the network-configuration API, whose address is cached once it answers.
 * The _isDirectIp flag tracks the current mode so repeated checks do not broadcast again.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.System.Login;
using ObroMex.Core.Observers.Base;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace ObroMex.Core.Observers.IP
{
    public class IpTicker : IIpTicker, IObservable<string>
    {
        private readonly ILogService _logService;
        /// <summary>
        /// Shared with every UnSubscriber handed out; Subscribe, UnSubscribe and Notify all lock on
        /// it.
        /// </summary>
        private readonly List<IObserver<string>> _observers = new List<IObserver<string>>();
        /// <summary>
        /// Set to true once a direct IP is broadcast and to false on every proxy switch.
        /// TrySetDirectIp exits early while it is true, and CheckWifiQuality only reverts to the
        /// proxy while it is true.
        /// </summary>
        private bool _isDirectIp;
        private ILoginService _loginService;
        private IDataService _dataService;
        private IWifiService _wifiService;
        /// <summary>
        /// Read only by Start; setting it to false stops Start from hooking events, but does not
        /// affect a ticker that is already running.
        /// </summary>
        public bool IsEnable { get; set; } = true;

        private ILoginService LoginService => _loginService ?? (_loginService = MvvmCross.Mvx.IoCProvider.Resolve<ILoginService>());
        private IDataService DataService => _dataService ?? (_dataService = MvvmCross.Mvx.IoCProvider.Resolve<IDataService>());

        private IWifiService WifiService => _wifiService ?? (_wifiService = MvvmCross.Mvx.IoCProvider.Resolve<IWifiService>());

        public IpTicker()
        {
            _logService = MvvmCross.Mvx.IoCProvider.Resolve<ILogService>();
        }

        public IDisposable Subscribe(IObserver<string> observer)
        {
            lock (_observers)
            {
                // A repeated subscription is not added twice, but still receives its own disposal
                // handle.
                if (!_observers.Contains(observer))
                {
                    _observers.Add(observer);
                }
                return new UnSubscriber(_observers, observer);
            }
        }
        public bool UnSubscribe(IObserver<string> observer)
        {
            lock (_observers)
            {
                if (_observers.Contains(observer))
                {
                     // Returns whether the removal succeeded; an observer that is not in the list
                     // yields false.
                     return _observers.Remove(observer);
                }
            }
            return false;
        } 

        public void Start()
        {
            if (!IsEnable)
            {
                _logService.Info("DIRECTIP", $"Direct IP is disabled");
                return;
            }

            // Removing the handler before adding it keeps a single handler when Start is called
            // more than once.
            WifiService.OnWifiQualityChanged -= WifiService_OnWifiQualityChanged;
            WifiService.OnWifiQualityChanged += WifiService_OnWifiQualityChanged;

            // אתחול העדכון שיבצע בהתחלת כניסה לאפליקציה
            Task.Run(async () =>
            {
                // The first check runs 10 seconds after Start on a background task that Start does
                // not await.
                await Task.Delay(10000);
                await CheckWifiQuality();
            });
        }

        public void Stop()
        {
            WifiService.OnWifiQualityChanged -= WifiService_OnWifiQualityChanged;
            // Always broadcasts the proxy URL, even when the ticker is already in proxy mode.
            SetAsReverseProxy();
        }

        public void SetAsReverseProxy()
        {
            _logService.Info("DIRECTIP", "Set Base URL As Reverse Proxy");
            _isDirectIp = false;
            // Observers recognise proxy mode by comparing the broadcast value with this same URL.
            Notify(LoginService.GetReverseProxyBaseUrl());
        }

        private async Task<string> GetIpFromApi()
        {
            var response = await DataService.GetNetworkConfiguration();
            // Returns null when the call reports an error or the response carries no IP.
            if (response.HasError || string.IsNullOrEmpty(response.Data?.Ip))
                return null;

            return response.Data.Ip;
        }

        private async Task<string> GetIpFromCache()
        {
            // Reads the last verified IP from the user-account cache, returning null when none is
            // stored.
            return await CacheHelper.GetObject<string>("LastNetworkIp", null, CacheType.UserAccount);
        }

        private void Notify(string ip)
        {
            lock (_observers)
            {
                foreach (var observer in _observers)
                {
                    // Observers run inside the lock, one after another, in subscription order.
                    observer?.OnNext(ip);
                }
            }
        }

        private async Task<bool> PingIp(string host)
        {
            try
            {
                // A missing host, or any exception thrown by the reachability check, counts as
                // unreachable.
                if (string.IsNullOrEmpty(host))
                    return false;

                var res = await WifiService.IsReachable(host);
                return res;
            }
            catch
            {
                return false;
            }
        }
        
        private async void WifiService_OnWifiQualityChanged(object sender, EventArgs e)
        {
            _logService.Info("DIRECTIP", $"Wi-Fi Quality Changed to {WifiService.WifiWithGoodQuality}");
            await CheckWifiQuality();
        }

        private async Task CheckWifiQuality()
        {
            if (WifiService.WifiWithGoodQuality)
            {
                await TrySetDirectIp();
            }
            else if (_isDirectIp)
            {
                SetAsReverseProxy();
            }
        }

        private async Task TrySetDirectIp()
        {
            if (_isDirectIp)
                return;

            string newIp = null;

            var cacheIp = await GetIpFromCache();

            var isIpValidate = await PingIp(cacheIp);
            // The API is queried only when the cached IP does not answer.
            if (!isIpValidate)
            {
                var apiIp = await GetIpFromApi();

                // If the API returns the same value as the cache (both null included), it is not
                // pinged again and the result stays false. For example, if cached address A fails
                // and the API returns a reachable B, then B is cached and broadcast.
                if (apiIp != cacheIp)
                {
                    isIpValidate = await PingIp(apiIp);

                    if (isIpValidate)
                    {
                        newIp = apiIp;
                        await CacheHelper.InsertObject("LastNetworkIp", newIp, CacheType.UserAccount);
                    }
                }
            }
            else
            {
                newIp = cacheIp;
            }

            // When neither address answers, the mode stays proxy and nothing is broadcast.
            if (isIpValidate)
            {
                _isDirectIp = true;
                _logService.Info("DIRECTIP", $"Set Base URL As {newIp}");
                Notify(newIp);
            }
        }
    }
}
