/*
 * Exposes WiFi state and quality, raises an event when quality changes, and checks whether a host
 * is reachable.
 */
using System;
using System.Threading.Tasks;

namespace ObroMex.Core.Interfaces
{
    public interface IWifiService
    {
        bool WifiIsOn { get; }

        bool WifiWithGoodQuality { get; }

        event EventHandler OnWifiQualityChanged;

        Task<bool> IsReachable(string host);
    }
}
