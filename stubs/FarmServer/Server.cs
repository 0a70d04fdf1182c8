// Stand-in for the farm server (host): a small HTTP server on the loopback address holding one farm in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FarmServer
{
    public class Server
    {
        // Path prefixes the client puts before the API paths: reverse proxy, direct IP, identity service.
        private static readonly string[] KnownPrefixes = { "/ReverseProxy/rest/api", "/rest/api", "/api/v2" };
        private HttpListener _listener;
        private Farm _farm;
        private string _saveFile;

        public string BaseUrl { get; private set; }

        // With save, each accepted write is kept in the data file, so the farm remembers it after a restart.
        public string Start(string dataFile, int port = 0, bool save = false)
        {
            _farm = new Farm(JObject.Parse(File.ReadAllText(dataFile)));
            _saveFile = save ? dataFile : null;
            for (var attempt = 0; ; attempt++)
            {
                var p = port != 0 ? port : FreePort();
                // Loopback only: the device's network route sends the app's fixed addresses here.
                var listener = new HttpListener();
                listener.Prefixes.Add($"http://127.0.0.1:{p}/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    continue;
                }
                _listener = listener;
                BaseUrl = $"http://127.0.0.1:{p}/";
                break;
            }
            Task.Run(Loop);
            return BaseUrl;
        }

        public void Stop()
        {
            try
            {
                _listener?.Stop();
                _listener?.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            _listener = null;
        }

        // For tests only: sets licence fields (ServerStatus, BizModeParameters, PremiumTrialInfo,
        // premiumTrial) that the farm otherwise never sends.
        public void SetLicence(JObject licence) => _farm.SetLicence(licence);

        public IReadOnlyList<JObject> SoftwareBatchRequests => _farm.SoftwareBatchRequests;

        // For tests only: the farm's data as it stands, and putting it back (what the app reads follows).
        public JObject Snapshot() => _farm.Snapshot();

        public void Restore(JObject snapshot) => _farm.Restore(snapshot);

        // For tests only: something happens on the farm (an alert, a sire); the outbox reports it under that key.
        public void AddOnFarm(string collection, JObject item, string outboxKey) => _farm.AddOnFarm(collection, item, outboxKey);

        // For tests only: a copy of the farm's animal with that number, as the farm keeps it.
        public JObject Animal(string name) => _farm.Animal(name);

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        private async Task Loop()
        {
            var listener = _listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            int status;
            JToken body;
            try
            {
                if (!IPAddress.IsLoopback(ctx.Request.RemoteEndPoint.Address))
                {
                    status = 403;
                    body = new JObject { ["error"] = "loopback only" };
                }
                else
                {
                    (status, body) = Handle(ctx.Request);
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = new JObject { ["error"] = e.Message };
            }
            try
            {
                var res = ctx.Response;
                res.StatusCode = status;
                if (status == 401)
                {
                    res.AddHeader("WWW-Authenticate", "Basic realm=\"farm\"");
                }
                var bytes = body == null ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                res.ContentType = "application/json; charset=utf-8";
                res.ContentLength64 = bytes.Length;
                res.OutputStream.Write(bytes, 0, bytes.Length);
                res.Close();
            }
            catch (Exception)
            {
            }
        }

        private (int, JToken) Handle(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath;
            foreach (var prefix in KnownPrefixes)
            {
                if (path.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase))
                {
                    path = path.Substring(prefix.Length);
                    break;
                }
            }
            path = path.TrimEnd('/');

            var query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var q = request.Url.Query.TrimStart('?');
            foreach (var part in q.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var i = part.IndexOf('=');
                var key = Uri.UnescapeDataString(i < 0 ? part : part.Substring(0, i));
                query[key] = i < 0 ? "" : Uri.UnescapeDataString(part.Substring(i + 1).Replace('+', ' '));
            }

            JToken body = null;
            if (request.HasEntityBody)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    var text = reader.ReadToEnd();
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        try
                        {
                            body = JToken.Parse(text);
                        }
                        catch (JsonReaderException)
                        {
                            return (400, new JObject { ["error"] = "body is not JSON" });
                        }
                    }
                }
            }

            var (user, pass) = BasicCredentials(request.Headers["Authorization"]);
            var req = new Request(request.HttpMethod.ToUpperInvariant(), path, query, body);
            var result = _farm.Handle(req, user, pass, request.Headers["FarmId"]);
            // A write, or a read that resets what was written (a chart setup's reset).
            if (_saveFile != null && (req.Method != "GET" || req.Q("projection") == "resetsetup") && result.Item1 < 400)
            {
                _farm.SaveTo(_saveFile);
            }
            return result;
        }

        private static (string, string) BasicCredentials(string header)
        {
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return (null, null);
            }
            try
            {
                var text = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                var i = text.IndexOf(':');
                return i < 0 ? (null, null) : (text.Substring(0, i), text.Substring(i + 1));
            }
            catch (FormatException)
            {
                return (null, null);
            }
        }
    }

    internal class Request
    {
        public Request(string method, string path, Dictionary<string, string> query, JToken body)
        {
            Method = method;
            Path = path;
            Query = query;
            Body = body;
        }

        public string Method { get; }
        public string Path { get; }
        public Dictionary<string, string> Query { get; }
        public JToken Body { get; }
        public JObject User { get; set; }
        public string[] Args { get; set; }

        public string Q(string key) => Query.TryGetValue(key, out var v) ? v : null;
        public int Id(int i) => int.Parse(Args[i]);
        // The body's top-level names in camel case, as the farm stores them (the client sends Pascal case).
        public JObject Obj => _obj ??= Camel(Body as JObject);

        private JObject _obj;

        private static JObject Camel(JObject body)
        {
            var o = new JObject();
            foreach (var p in body?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                o[char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1)] = p.Value.DeepClone();
            }
            return o;
        }
    }
}
