/*
 * Tracks whether the device is on Wi-Fi and whether that link counts as good quality. SetData
 * recomputes both on connectivity-type changes and on a timer that first fires after three seconds
 * and then every three seconds. Good quality requires Wi-Fi and, except on UWP, a reported
 * bandwidth above 1,000,000. OnWifiQualityChanged is raised only when that flag flips.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace ObroMex.Core.Services
{
    public class WifiService: IWifiService
    {
        bool _wifiWithGoodQuality;
        readonly IDeviceInfoProvider _deviceInfoProvider;
        Timer _wifiQualityTimer;

        public WifiService(IDeviceInfoProvider deviceInfoProvider)
        {
            _deviceInfoProvider = deviceInfoProvider;

            SetData();
            CrossConnectivity.Current.ConnectivityTypeChanged -= CrossConnectivity_ConnectivityTypeChanged;
            CrossConnectivity.Current.ConnectivityTypeChanged += CrossConnectivity_ConnectivityTypeChanged;
            // Keeping the timer in a field holds a reference to it, so it is not garbage collected
            // while the service is alive.
            _wifiQualityTimer = new Timer(WifiQualityTimer_Tick, null, 3000, 3000);
        }

        public bool WifiIsOn { get; private set; }

        public bool WifiWithGoodQuality
        {
            get
            {
                return _wifiWithGoodQuality;
            }
            private set
            {
                // Assigning the current value raises nothing, so subscribers hear only
                // transitions, such as true to false when bandwidth drops.
                if (_wifiWithGoodQuality != value)
                {
                    _wifiWithGoodQuality = value;
                    OnWifiQualityChanged?.Invoke(this, new EventArgs());
                }
            }
        }


        public async Task<bool> IsReachable(string host)
        {
            if (!CrossConnectivity.Current.IsConnected)
                return false;

            // When connected, the plugin is asked to reach the host with a 2000 ms timeout.
            var result = await CrossConnectivity.Current.IsReachable(host, 2000);
            return result;
        }

        void WifiQualityTimer_Tick(object state)
        {
            SetData();
        }

        void CrossConnectivity_ConnectivityTypeChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityTypeChangedEventArgs e)
        {
            SetData();
        }

        //We should check if connection fixture test was successful and if wifi is visible to mobile device (not necessary for UWP)
        //and if current speed is more than 1MB per second
        void SetData()
        {
            WifiIsOn = CrossConnectivity.Current.IsConnected
                && CrossConnectivity.Current.ConnectionTypes.Any(ct => ct == ConnectionType.WiFi);

            WifiWithGoodQuality = WifiIsOn && CheckWifiQuality();
        }

        bool CheckWifiQuality()
        {
            if (_deviceInfoProvider.GetDeviceOperationSystem() != DeviceOperationSystem.UWP)
                return CrossConnectivity.Current.Bandwidths.Any(speed => speed > 1_000_000);

            return true;
        }

        public event EventHandler OnWifiQualityChanged;
    }
}
