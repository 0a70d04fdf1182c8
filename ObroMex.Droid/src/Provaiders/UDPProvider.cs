/*
 * Listens for UDP datagrams on port 2418 in a background loop. Each datagram is decoded as ASCII
 * and passed, with the sender's IP address, to the application context service as discovery info.
 * StartListening must run before StopListening, since both share the socket and the cancellation
 * source with the loop.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using MvvmCross;

namespace ObroMex.Droid.Provaiders
{
    public class UDPProvider : IUDPProvider
    {
        private CancellationToken _token;
        private CancellationTokenSource _tokenSource;
        private UdpClient _udpClient;

        public void StartListening()
        {
            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;

            _udpClient = new UdpClient(2418);

            Task.Factory.StartNew(async () =>
            {
                while (true)
                {
                    try
                    {
                        // Cancellation is checked only between receives.
                        if (_tokenSource.IsCancellationRequested)
                            break;
                        var data = await _udpClient.ReceiveAsync();

                        if (data.Buffer == null || data.RemoteEndPoint?.Address == null)
                            continue;

                        var res = Encoding.ASCII.GetString(data.Buffer);
                        Console.WriteLine(res);

                        Mvx.IoCProvider.Resolve<IApplicationContextService>().UpdateDiscoveryInfo(res, data.RemoteEndPoint.Address.ToString());
                    }
                    catch { }
                }
            }, _token);
        }

        public void StopListening()
        {
            // Closing the socket ends the pending receive with an exception, which the loop
            // swallows. The cancel that follows then makes the loop exit.
            _udpClient.Close();
            _tokenSource.Cancel();
        }
    }
}
