// Stand-in for Plugin.Connectivity (abstractions): only the members ObroMex calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// The plugin's enum also has Wimax and Bluetooth.
    /// </summary>
    public enum ConnectionType
    {
        Cellular,
        WiFi,
        Desktop,
        Other
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; internal set; }
    }

    public class ConnectivityTypeChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; internal set; }

        public IEnumerable<ConnectionType> ConnectionTypes { get; internal set; }
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }

        IEnumerable<ConnectionType> ConnectionTypes { get; }

        IEnumerable<ulong> Bandwidths { get; }

        Task<bool> IsReachable(string host, int msTimeout);

        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        event EventHandler<ConnectivityTypeChangedEventArgs> ConnectivityTypeChanged;
    }
}
