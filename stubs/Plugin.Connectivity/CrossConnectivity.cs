// Stand-in for Plugin.Connectivity: answers from this machine's network interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        /// <summary>
        /// Every platform gets this one implementation; the plugin picks one per platform, and its
        /// portable build throws NotImplementedException.
        /// </summary>
        private static readonly Lazy<IConnectivity> Implementation = new Lazy<IConnectivity>(() => new MachineConnectivity());

        public static IConnectivity Current => Implementation.Value;
    }

    internal sealed class MachineConnectivity : IConnectivity
    {
        private readonly object _gate = new object();
        private bool _lastConnected;
        private List<ConnectionType> _lastTypes;

        internal MachineConnectivity()
        {
            _lastConnected = IsConnected;
            _lastTypes = ConnectionTypes.ToList();
            try
            {
                NetworkChange.NetworkAvailabilityChanged += (s, e) => OnNetworkChanged();
                NetworkChange.NetworkAddressChanged += (s, e) => OnNetworkChanged();
            }
            catch (Exception)
            {
                // No change notifications on this host: the properties still answer on every read.
            }
        }

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public event EventHandler<ConnectivityTypeChangedEventArgs> ConnectivityTypeChanged;

        // A loopback interface that is up counts as a connection, so the app works against a farm
        // server on this machine even where no other network is up.
        public bool IsConnected =>
            NetworkInterface.GetIsNetworkAvailable() || UpInterfaces().Any(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback);

        public IEnumerable<ConnectionType> ConnectionTypes =>
            UpInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => TypeOf(n.NetworkInterfaceType)).Distinct().ToList();

        public IEnumerable<ulong> Bandwidths =>
            UpInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(SpeedOf).Where(speed => speed > 0).Select(speed => (ulong)speed).ToList();

        // Resolves the host and sends it an ICMP echo; where echo is not allowed, a TCP connect to
        // port 80 stands in for it. Both share the time-out.
        public async Task<bool> IsReachable(string host, int msTimeout)
        {
            if (string.IsNullOrWhiteSpace(host) || !IsConnected)
                return false;
            var started = DateTime.UtcNow;
            int Remaining() => Math.Max(1, msTimeout - (int)(DateTime.UtcNow - started).TotalMilliseconds);
            try
            {
                var resolve = Dns.GetHostAddressesAsync(host);
                if (await Task.WhenAny(resolve, Task.Delay(msTimeout)) != resolve || resolve.Result.Length == 0)
                    return false;
                var address = resolve.Result[0];
                try
                {
                    using (var ping = new Ping())
                        return (await ping.SendPingAsync(address, Remaining())).Status == IPStatus.Success;
                }
                catch (PingException)
                {
                    using (var client = new TcpClient(address.AddressFamily))
                    {
                        var connect = client.ConnectAsync(address, 80);
                        return await Task.WhenAny(connect, Task.Delay(Remaining())) == connect && client.Connected;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void OnNetworkChanged()
        {
            bool connected = IsConnected;
            var types = ConnectionTypes.ToList();
            bool connectedChanged, typesChanged;
            lock (_gate)
            {
                connectedChanged = connected != _lastConnected;
                typesChanged = connectedChanged || !types.SequenceEqual(_lastTypes);
                _lastConnected = connected;
                _lastTypes = types;
            }
            if (connectedChanged)
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });
            if (typesChanged)
                ConnectivityTypeChanged?.Invoke(this, new ConnectivityTypeChangedEventArgs { IsConnected = connected, ConnectionTypes = types });
        }

        private static IEnumerable<NetworkInterface> UpInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up
                || n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Unknown);
        }

        private static long SpeedOf(NetworkInterface n)
        {
            try
            {
                return n.Speed;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        private static ConnectionType TypeOf(NetworkInterfaceType type)
        {
            switch (type)
            {
                case NetworkInterfaceType.Wireless80211:
                    return ConnectionType.WiFi;
                case NetworkInterfaceType.Wwanpp:
                case NetworkInterfaceType.Wwanpp2:
                    return ConnectionType.Cellular;
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.Ethernet3Megabit:
                case NetworkInterfaceType.FastEthernetFx:
                case NetworkInterfaceType.FastEthernetT:
                case NetworkInterfaceType.GigabitEthernet:
                    return ConnectionType.Desktop;
                default:
                    return ConnectionType.Other;
            }
        }
    }
}
