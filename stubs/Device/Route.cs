// Stand-in for the phone's network: the only server it reaches is the farm server on this machine. Every HTTP
// request the app sends to a named host (the reverse-proxy and IMS addresses that LoginService names) goes to
// that server with its path kept; addresses the user typed as an IP stay as they are.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading;

namespace Device
{
    public sealed class Route : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        readonly Uri _server;

        Route(Uri server) => _server = server;

        // .NET's HTTP handler announces each request on its diagnostic listener before it connects.
        public static IDisposable To(string farmServerUrl) => DiagnosticListener.AllListeners.Subscribe(new Route(new Uri(farmServerUrl)));

        static int _inFlight;

        // Requests sent and not yet answered: the app is not idle while it waits for the network.
        public static bool Busy => Volatile.Read(ref _inFlight) > 0;

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Response")
                Interlocked.Decrement(ref _inFlight);
            else if (e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value) is HttpRequestMessage request)
            {
                Interlocked.Increment(ref _inFlight);
                Send(request);
            }
        }

        void Send(HttpRequestMessage request)
        {
            var uri = request.RequestUri;
            if (uri == null || !uri.IsAbsoluteUri || uri.HostNameType != UriHostNameType.Dns || uri.IsLoopback)
                return;
            request.RequestUri = new UriBuilder(uri) { Scheme = _server.Scheme, Host = _server.Host, Port = _server.Port }.Uri;
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
