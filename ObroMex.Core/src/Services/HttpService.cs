/*
 * Sends JSON requests over HTTP and turns each response or exception into a WebResult for the
 * caller. GET, POST, PUT and DELETE go through a client carrying Basic credentials built from the
 * login service, plus farm, client-time and per-request correlation headers; PostIMSAsync uses a
 * client authorised by farm id alone. Each public method starts a stopwatch and delegates to a
 * Request* helper, which builds a fresh client and hands the response to HandleRequest.
 * HandleRequest fills the result and always calls LogResult, while HandleException fills it on
 * transport failures. Logging is trimmed per URL via the special-API table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ModernHttpClient;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.System;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace ObroMex.Core.Services
{
    /// <summary>
    /// Every public method returns a WebResult rather than throwing, because any exception is
    /// caught and recorded through HandleException.
    /// </summary>
    public class HttpService : IHttpService
    {
        private readonly ILoginService _loginService;
        private readonly ILogService _logService;
        private readonly string RenrevelFarmId = "FarmId";
        private readonly string RenrevelClientTypeKey = "RENREVEL-Client-Type";
        private readonly string DateTimeClientHeader = "RENREVEL-Client-Time";
        private readonly string CorrelationIdHeader = "renrevel-client-correlationid";
        private readonly string JsonMediaType = "application/json";
        private readonly string TimeOutResponse = "time-out";
        /// <summary>
        /// Maps URL fragments to logging rules. LogResult matches them by substring, so "/reports"
        /// also covers "/reports/monthly".
        /// </summary>
        private Dictionary<string, SpecialApiLoggingType> _specialApiLogging;

        public HttpService(ILoginService loginService, ILogService logService)
        {
            _loginService = loginService;
            _logService = logService;

            // Each instance subscribes to connectivity changes so that the log records when the
            // device drops or regains its connection.
            CrossConnectivity.Current.ConnectivityTypeChanged += ConnectivityTypeChanged;
            _specialApiLogging = new Dictionary<string, SpecialApiLoggingType>
            {
                { "/server/sync", SpecialApiLoggingType.DoNotLog },
                { "/graphs", SpecialApiLoggingType.LimitedLog },
                { "/reports", SpecialApiLoggingType.LimitedLog }
            };
        }

        private void ConnectivityTypeChanged(object sender, ConnectivityTypeChangedEventArgs e)
        {
            if (e.IsConnected == false)
            {
                _logService.Info("CONNECTIVITY", "Connection lost");
                return;
            }

            _logService.Info("CONNECTIVITY", "Connection established");
        }

        /// <summary>
        /// Only GET takes query arguments. The escaped base URL and the query built by ArgsToString
        /// are joined before the request, so a null or empty args leaves the URL unchanged.
        /// </summary>
        public async Task<WebResult<T>> GetAsync<T>(string url, Dictionary<string, string> args = null, string path = null)
        {
            var result = new WebResult<T>();
            Stopwatch stopWatch = Stopwatch.StartNew();
            try
            {
                url = Uri.EscapeUriString(url);
                var argsString = ArgsToString(args);
                if (!string.IsNullOrEmpty(argsString))
                {
                    url += argsString;
                }

                // The stopwatch is passed down so the time logged covers client creation, the
                // round trip and reading the body.
                await RequestGetAsync<T>(path, result, url, stopWatch) .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Exceptions from escaping, sending or deserialising all end here and are recorded
                // as failures with the elapsed time so far.
                HandleException(url, result, e, "GET", stopWatch.ElapsedMilliseconds);
            }
            finally
            {
                stopWatch.Stop();
            }
            return result;
        }

        public async Task<WebResult<T>> PostAsync<TSend, T>(string url, TSend objectToSend, string path = null)
        {
            var result = new WebResult<T>();
            Stopwatch stopWatch = Stopwatch.StartNew();
            try
            {

                // The object is serialised once here and the same string is sent and later
                // recorded as the request body in the result and log.
                var requestReader = JsonHelper.SerializeObject(objectToSend);
                await RequestPostAsync<T>(url, result, requestReader, path, stopWatch) .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                HandleException(url, result, e, "POST", stopWatch.ElapsedMilliseconds);
            }
            finally
            {
                stopWatch.Stop();
            }

            return result;
        }

        /// <summary>
        /// Unlike the other verbs, this call builds the farm-id client inline instead of using a
        /// Request* helper. That client adds no correlation header, so the correlation id logged
        /// for these calls is an empty string.
        /// </summary>
        public async Task<WebResult<T>> PostIMSAsync<TSend, T>(string url, TSend objectToSend, string path = null)
        {
            var result = new WebResult<T>();
            Stopwatch stopWatch = Stopwatch.StartNew();
            try
            {
                using (HttpClient httpClient = GetImsClient())
                {
                    var requestReader = JsonHelper.SerializeObject(objectToSend);

                    var content = new StringContent(requestReader, Encoding.UTF8, JsonMediaType);

                    // Reads the correlation id back from the client's default headers so the log
                    // entry can be matched to the request that carried it.
                    string currentRequestCorrelationId = GetHeaderValue(httpClient.DefaultRequestHeaders, CorrelationIdHeader);

                    using (var httpResponse = await httpClient.PostAsync(url, content) .ConfigureAwait(false))
                    {
                        var responseBody = await httpResponse.Content.ReadAsStringAsync() .ConfigureAwait(false);

                        HandleRequest(result, currentRequestCorrelationId, responseBody, httpResponse, requestReader, url, stopWatch.ElapsedMilliseconds, path);
                    }
                }
            }
            catch (Exception e)
            {
                HandleException(url, result, e, "POST_IMS", stopWatch.ElapsedMilliseconds);
            }

            return result;
        }

        public async Task<WebResult<T>> PutAsync<TSend, T>(string url, TSend objectToSend, string path = null)
        {
            var result = new WebResult<T>();
            Stopwatch stopWatch = Stopwatch.StartNew();
            try
            {
                var requestReader = JsonHelper.SerializeObject(objectToSend);
                await RequestPutAsync(url, path, result, requestReader, stopWatch) .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                HandleException(url, result, e, "PUT", stopWatch.ElapsedMilliseconds);
            }
            finally
            {
                stopWatch.Stop();
            }
            return result;
        }

        public async Task<WebResult<T>> DeleteAsync<T>(string url, string path = null)
        {
            var result = new WebResult<T>();
            Stopwatch stopWatch = Stopwatch.StartNew();
            try
            {
                await RequestDeleteAsync(url, path, result, stopWatch) .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                HandleException(url, result, e, "DELETE", stopWatch.ElapsedMilliseconds);
            }
            finally
            {
                stopWatch.Stop();
            }
            return result;
        }


        /// <summary>
        /// Classifies the exception as a timeout or not. It then records a failure with no data,
        /// request or response body, and uses the verb label to name the operation.
        /// </summary>
        private void HandleException<T>(string url, WebResult<T> result, Exception ex, string verb, long time)
        {
            var isTimeout = false;
            if (ex is TaskCanceledException taskCanceledException)
            {
                // A cancellation whose token was never cancelled is counted as a timeout, which is
                // how the 15-second HttpClient.Timeout can surface. A cancellation that was
                // requested is counted as an ordinary failure.
                isTimeout = taskCanceledException.CancellationToken.IsCancellationRequested == false;
            }
            else if (ex.InnerException != null &&
                     ex.InnerException is WebException webException)
            {
                // Handlers may wrap the transport error, so the inner WebException's status is
                // checked for a timeout as well.
                isTimeout = webException.Status == WebExceptionStatus.Timeout;
            }

            HttpStatusCode? status = null;
            if (isTimeout)
            {
                // Timeouts are reported as 504 with the "time-out" message so callers can tell
                // them apart from other failures, which get no status code and an empty message.
                status = HttpStatusCode.GatewayTimeout;
            }

            result.HandleFailure(default,
                isTimeout == true ? TimeOutResponse : "",
                status,
                null,
                null,
                url,
                verb,
                time);

            // The exception is only logged while the device reports a connection, so offline
            // failures do not flood the log.
            if (CrossConnectivity.Current.IsConnected)
            {
                _logService.HandleException(ex);
            }
        }

        /// <summary>
        /// Builds the common base for both client kinds. In dev mode it uses a managed handler with
        /// gzip and deflate decompression, and otherwise the native message handler. Every request
        /// gets a 15-second timeout, a JSON Accept header and the serialised client-type header.
        /// </summary>
        private HttpClient InitClient()
        {
            HttpClient httpClient;

            if (AppConsts.IsDevMode())
            {
                var handler = new HttpClientHandler
                {
                    AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                };

                httpClient = new HttpClient(handler);
            }
            else
            {
                httpClient = new HttpClient(new NativeMessageHandler());
            }

            httpClient.Timeout = new TimeSpan(0, 0, 15);

            httpClient.DefaultRequestHeaders
                .Accept
                .Add(
                    new MediaTypeWithQualityHeaderValue(JsonMediaType)
                );

            httpClient.DefaultRequestHeaders.Add(RenrevelClientTypeKey, JsonHelper.SerializeObject(RenrevelClientTypeModel.Instance));

            return httpClient;
        }

        private HttpClient GetImsClient()
        {
            var farmId = _loginService.FarmId;
            var client = InitClient();
            client.DefaultRequestHeaders.Authorization = AuthenticationFarmId(farmId);
            return client;
        }

        /// <summary>
        /// Each call returns a new client with a new correlation id and the current local time.
        /// Because every request builds its own client, every request carries its own id and
        /// timestamp.
        /// </summary>
        private HttpClient GetReverseProxyClient()
        {
            var farmId = _loginService.FarmId;

            var client = InitClient();
            // Credentials are read from the login service each time, so a change of user or farm
            // takes effect on the next request.
            client.DefaultRequestHeaders.Authorization = Authentication(farmId);
            client.DefaultRequestHeaders.Add(RenrevelFarmId, farmId);
            client.DefaultRequestHeaders.Add(DateTimeClientHeader, GetDateTimeNow());
            client.DefaultRequestHeaders.Add(CorrelationIdHeader, GetCorrelationId());
            return client;
        }

        private AuthenticationHeaderValue Authentication(string farmId)
        {
            // The Basic user name joins the user name, the farm id and a fixed suffix with
            // underscores. For user "ana" and farm "42" it becomes "ana_42_IL01", paired with the
            // stored password.
            var user = $"{_loginService.UserName}_{farmId}_IL01";
            var pass = _loginService.Password;

            // Standard Basic scheme: base64 of "user:password" in UTF-8.
            var headerValue = Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + pass));

            return new AuthenticationHeaderValue("Basic", headerValue);
        }

        private AuthenticationHeaderValue AuthenticationFarmId(string farmId)
        {
            // The farm id serves as both user name and password in the Basic credentials, for
            // example "42:42" before encoding.
            var headerValue = Convert
                .ToBase64String(Encoding.UTF8.GetBytes(farmId + ":" + farmId));

            return new AuthenticationHeaderValue("Basic", headerValue);
        }

        private string GetDateTimeNow()
        {
            // Formats local time with milliseconds and the UTC offset under a fixed culture, then
            // wraps it in a one-field JSON object that is sent as a header value.
            var dt = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", new CultureInfo("en-US"));
            return "{ \"dateTime\" : \"" + dt +"\" }";
        }

        private string GetCorrelationId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Returns the first value of the header, or an empty string when the header is absent, so
        /// callers never get null.
        /// </summary>
        private string GetHeaderValue(HttpRequestHeaders headers, string key)
        {
            var result = "";
            if (headers.TryGetValues(key, out var values))
            {
                result = values.First();
            }

            return result;
        }


        private async Task RequestGetAsync<T>(string path, 
                                            WebResult<T> result, string 
                                            finalRequestUrl,
                                            Stopwatch stopWatch)
        {
            using (HttpClient httpClient = GetReverseProxyClient())
            {
                if (httpClient == null)
                {
                    return;
                }
                // The base URL is escaped in GetAsync before the arguments are appended, and
                // argument keys and values are data-escaped in ArgsToString.
                string currentRequestCorrelationId = GetHeaderValue(httpClient.DefaultRequestHeaders, CorrelationIdHeader);
                
                using (var httpResponse = await httpClient.GetAsync(finalRequestUrl) .ConfigureAwait(false))
                {
                    var responseBody = await httpResponse.Content.ReadAsStringAsync() .ConfigureAwait(false);

                    HandleRequest(result, currentRequestCorrelationId, responseBody, httpResponse, null, finalRequestUrl,
                        stopWatch.ElapsedMilliseconds, path);
                }
            }
        }

        private async Task RequestPostAsync<T>(string url, WebResult<T> result, string requestReader,
                                                 string path,
                                                 Stopwatch stopWatch)
        {
            // The request body is sent as UTF-8 JSON content. The status code is not checked here
            // because HandleRequest decides between success and failure.
            using (HttpClient httpClient = GetReverseProxyClient())
            {
                if (httpClient == null)
                {
                    return;
                }
                string currentRequestCorrelationId = GetHeaderValue(httpClient.DefaultRequestHeaders, CorrelationIdHeader);

                var content = new StringContent(requestReader, Encoding.UTF8, JsonMediaType);

                using (var httpResponse = await httpClient.PostAsync(url, content) .ConfigureAwait(false))
                {
                    var responseBody = await httpResponse.Content.ReadAsStringAsync() .ConfigureAwait(false);

                    HandleRequest(result, currentRequestCorrelationId, responseBody, httpResponse, requestReader, url,
                        stopWatch.ElapsedMilliseconds, path);
                }
            }
        }

        private async Task RequestPutAsync<T>(string url, string path, WebResult<T> result, string requestReader, Stopwatch stopWatch)
        {
            using (HttpClient httpClient = GetReverseProxyClient())
            {
                if (httpClient == null)
                {
                    return;
                }
                string currentRequestCorrelationId = GetHeaderValue(httpClient.DefaultRequestHeaders, CorrelationIdHeader);

                var content = new StringContent(requestReader, Encoding.UTF8, JsonMediaType);

                using (var httpResponse = await httpClient.PutAsync(url, content) .ConfigureAwait(false))
                {
                    var responseBody = await httpResponse.Content.ReadAsStringAsync() .ConfigureAwait(false);

                    HandleRequest(result, currentRequestCorrelationId, responseBody, httpResponse, requestReader, url,
                        stopWatch.ElapsedMilliseconds, path);
                }
            }
        }

        private async Task RequestDeleteAsync<T>(string url, string path, WebResult<T> result, Stopwatch stopWatch)
        {
            using (HttpClient httpClient = GetReverseProxyClient())
            {
                if (httpClient == null)
                {
                    return;
                }
                string currentRequestCorrelationId = GetHeaderValue(httpClient.DefaultRequestHeaders, CorrelationIdHeader);
                
                using (var httpResponse = await httpClient.DeleteAsync(url) .ConfigureAwait(false))
                {
                    var responseBody = await httpResponse.Content.ReadAsStringAsync() .ConfigureAwait(false);

                    HandleRequest(result, currentRequestCorrelationId, responseBody, httpResponse, null, url, stopWatch.ElapsedMilliseconds, path);
                }
            }
        }

        /// <summary>
        /// Builds the query string with "?" before the first pair and "&amp;" between pairs. For
        /// {"a":"1","b":"x y"} the loop yields "?a=1&amp;b=x%20y", and an empty dictionary yields
        /// "".
        /// </summary>
        private string ArgsToString(Dictionary<string, string> args)
        {
            string result = string.Empty;

            if (args != null)
            {
                int counter = 0;
                foreach (var keyValuePair in args)
                {
                    if (counter == 0)
                    {
                        result += "?";
                    }

                    // A null value is sent as an empty value ("key="), and keys and values are
                    // escaped so reserved characters cannot split the query.
                    result += Uri.EscapeDataString(keyValuePair.Key) + "=" + Uri.EscapeDataString(keyValuePair.Value ?? string.Empty);
                    if (counter < args.Count - 1)
                    {
                        result += "&";
                    }

                    counter++;
                }
            }

            return result;
        }

        /// <summary>
        /// Turns one HTTP response into the result. 404 counts as a success with default data,
        /// other 2xx codes as a success, and anything else as a failure whose error message is the
        /// raw response body.
        /// </summary>
        private void HandleRequest<T>(WebResult<T> result,
            string currentRequestCorrelationId,
            string responeseBody,
            HttpResponseMessage httpResponse,
            string requestBody,
            string url,
            long time,
            string path = null)
        {
            T dataResult = default;
            try
            {
                // A 404 is reported through HandleSuccess without parsing the body, so callers see
                // "not found" as an empty, non-error answer.
                if (httpResponse.StatusCode == HttpStatusCode.NotFound)
                {
                    result.HandleSuccess(dataResult,
                        httpResponse.StatusCode,
                        requestBody,
                        responeseBody,
                        url,
                        httpResponse.RequestMessage.Method.Method,
                        time);

                    return;
                }

                // Deserialisation is skipped for an empty body, for the EmpyWebResult type and for
                // a body that reads "null" in any letter case. In those cases Data stays at its
                // default.
                if (!string.IsNullOrEmpty(responeseBody) &&
                    typeof(T) != typeof(EmpyWebResult) &&
                    responeseBody.ToLower() != "null")
                {
                    // Failure bodies are parsed too, so a typed error payload can reach the caller
                    // through HandleFailure. If parsing throws, the finally block still logs and
                    // the exception then reaches the public method's catch.
                    dataResult = JsonHelper.DeSerializerResponse<T>(responeseBody, path);
                }

                if (httpResponse.IsSuccessStatusCode)
                {
                    result.HandleSuccess(dataResult,
                        httpResponse.StatusCode,
                        requestBody,
                        responeseBody,
                        url,
                        httpResponse.RequestMessage.Method.Method,
                        time);

                    return;
                }

                result.HandleFailure(dataResult,
                    responeseBody,
                    httpResponse.StatusCode,
                    requestBody,
                    responeseBody,
                    url,
                    httpResponse.RequestMessage.Method.Method,
                    time);
            }
            finally
            {
                // Logging sits in finally so a response is logged even when deserialisation or
                // result handling throws.
                LogResult(currentRequestCorrelationId, url, result, responeseBody, time);
            }
        }

        private void LogResult<T>(string currentReuestCorrelationId, string url, WebResult<T> result, string jSonStr, long time)
        {
            // Handle Special API Logging rules
            var specialApiLogging = _specialApiLogging.FirstOrDefault(keyValuePair => url.Contains(keyValuePair.Key)).Value;
            // DoNotLog URLs are skipped entirely unless extended logging is on.
            if (specialApiLogging == SpecialApiLoggingType.DoNotLog && !_logService.EnableExtendedLog)
            {
                return;
            }

            // The arguments are placed by index, so the correlation id (4) prints first. The time
            // uses "0,0", so 1234 prints as "1,234 ms" under a culture using commas as group
            // separators, and 5 prints as "05 ms".
            var sb = new StringBuilder(string.Format("\nCorrelationId = '{4}'\nURL = '{0}'\nHasError = '{1}'\nHasData = '{2}'\nResponseTime = '{5:0,0} ms'\nStatusCode = '{3}'",
                url,
                result.HasError,
                result.HasData,
                result.StatusCode,
                currentReuestCorrelationId,
                time
            ));

            if (string.IsNullOrEmpty(result.RequestBody) == false)
            {
                sb.Append($"\nRequestBody = '{result.RequestBody}'");
            }

            // Uses the type's own equality comparer so the check works for both value types and
            // reference types.
            var dataIsDefault = EqualityComparer<T>.Default.Equals(default, result.Data);
            sb.Append(dataIsDefault ? "\nData is Default" : $"\nData = '{result.Data}'");

            if (string.IsNullOrEmpty(result.ErrorMessage) == false)
            {
                sb.Append($"\nErrorMessage = '{result.ErrorMessage}'");
            }

            // The raw response JSON is left out for LimitedLog URLs, which can have large bodies,
            // unless extended logging is enabled.
            if (!string.IsNullOrEmpty(jSonStr) && (specialApiLogging != SpecialApiLoggingType.LimitedLog || _logService.EnableExtendedLog))
            {
                sb.Append($"\nJson = '{jSonStr}'");
            }

            // Results with errors are logged as warnings and all other results as info, under the
            // same "API" tag.
            if (result.HasError)
            {
                _logService.Warn("API", sb.ToString());
            }
            else
            {
                _logService.Info("API", sb.ToString());
            }
        }
    }
}
