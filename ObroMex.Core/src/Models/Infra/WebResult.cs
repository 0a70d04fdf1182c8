/*
 * Carries the outcome of an HTTP call. HandleSuccess or HandleFailure fills in the data, error
 * state, status code and URL, and in dev mode also the timing and raw bodies. Each then logs the
 * URL and status through the debug trace provider resolved from the IoC container. SucessWithData
 * is true only with non-null Data and no error.
 */
using System;
using System.Globalization;
using System.Net;
using ObroMex.Core.Infra;
using MvvmCross;

namespace ObroMex.Core.Models.Infra
{
    public class EmpyWebResult
    {

    }

    public class WebResult<T> : IWebResult
    {

        public bool HasError { get; set; }

        public string ErrorMessage { get; set; }

        public T Data { get; set; }

        public HttpStatusCode? StatusCode { get; set; }

        public Exception Ex { get; set; }

        public string Method { get; set; }

        public string Url { get; set; }

        public string RequestBody { get; set; }

        public string ResponeseBody { get; set; }

        public bool SucessWithData => HasData && !HasError;

        public string Time { get; set; }

        public bool HasData => Data != null;

        /// <summary>
        /// Resets HasError and ErrorMessage, so a result that failed before reads as successful
        /// afterwards.
        /// </summary>
        public void HandleSuccess(T data, HttpStatusCode? statusCode, string requestBody, string responeseBody, string url, string method, long time = -1)
        {
            this.Data = data;
            this.HasError = false;
            this.ErrorMessage = null;
            this.StatusCode = statusCode;
            this.Method = method;
            // A null url becomes empty, so Url is never null after either handler runs.
            this.Url = url ?? string.Empty;
            // Timing and bodies are stored only in dev mode, otherwise these fields keep their
            // earlier values. Time is formatted like "250 ms", or "-1 ms" when no time is passed.
            if (AppConsts.IsDevMode())
            {
                this.Time = time + " ms";
                this.RequestBody = requestBody;
                this.ResponeseBody = responeseBody;
            }
            // Formats the timestamp with en-US culture so the trace looks the same on any device.
            // It logs the url argument, not the normalised Url.
            Mvx.IoCProvider.Resolve<IProviders.IDebugTraceProvider>().Info("HttpService", $"{ DateTime.Now.ToString(new CultureInfo("en-US")) } -- Url: {url} -- HttpStatusCode : { StatusCode }");
        }

        /// <summary>
        /// Data is still stored on failure, so HasData can be true while SucessWithData is false.
        /// </summary>
        public void HandleFailure(T data, string errorMessage, HttpStatusCode? statusCode, string requestBody, string responeseBody, string url, string method, long time = -1)
        {
            this.Data = data;
            this.HasError = true;
            this.ErrorMessage = errorMessage;
            this.StatusCode = statusCode;
            this.Url = url ?? string.Empty;
            if (AppConsts.IsDevMode())
            {
                this.Time = time + " ms";
                this.RequestBody = requestBody;
                this.ResponeseBody = responeseBody;
            }

            Mvx.IoCProvider.Resolve<IProviders.IDebugTraceProvider>().Info("HttpService", $"{ DateTime.Now.ToString(new CultureInfo("en-US")) } -- Url: {url} -- HttpStatusCode : { StatusCode }");
        }
    }
}
