/*
 * Builds request URLs and query-string dictionaries for API calls. Both service instances are
 * resolved from the MvvmCross IoC container when the class is first initialized. The URL helpers
 * read the login service's BaseUrl at each call. The parameter builders start from fixed defaults
 * and then add optional entries.
 */
using ObroMex.Core.Interfaces;
using MvvmCross;
using System.Collections.Generic;

namespace ObroMex.Core.Helpers
{

    public static class ApiHelper
    {
        /// <summary>
        /// Resolved once during static initialization, so the IoC registrations must already exist
        /// before any ApiHelper member is first touched.
        /// </summary>
        public readonly static IHttpService HttpServiceInstance = Mvx.IoCProvider.Resolve<IHttpService>();
        public readonly static ILoginService LoginServiceInstance = Mvx.IoCProvider.Resolve<ILoginService>();

        /// <summary>
        /// Plain concatenation with no separator added: target "/reports" yields BaseUrl +
        /// "/reports", and the versioned variants below insert "/v2", "/v3" or "/v4" in between.
        /// </summary>
        public static string GetUrl(string target) => LoginServiceInstance.BaseUrl + target;

        public static string GetUrl_V2(string target) => LoginServiceInstance.BaseUrl + "/v2" + target;

        public static string GetUrl_V3(string target) => LoginServiceInstance.BaseUrl + "/v3" + target;

        public static string GetUrl_V4(string target) => LoginServiceInstance.BaseUrl + "/v4" + target;

        /// <summary>
        /// Always sends type, includeFilterMetaData and limit; sort and filter appear only when
        /// non-empty, so limit 50 with sort "name" gives four entries.
        /// </summary>
        public static Dictionary<string, string> GetReportQueryParameters(int limit, string filter, string sort)
        {
            var queryParmeters = new Dictionary<string, string>
            {
                { "type", "Long" },
                { "includeFilterMetaData", "true" },
                { "limit", limit.ToString() },
            };

            if (!string.IsNullOrEmpty(sort))
            {
                queryParmeters.Add("sort", sort);
            }

            if (!string.IsNullOrEmpty(filter))
            {
                queryParmeters.Add("filter", filter);
            }

            return queryParmeters;
        }

        /// <summary>
        /// resolution is always Hour; Series, ShowEvents and Days are added only for non-empty
        /// arguments.
        /// </summary>
        public static Dictionary<string, string> GetGraphDataQueryParameters(string series, string events, string days = null)
        {
            var queryParmeters = new Dictionary<string, string>
            {
                { "resolution", "Hour" },
            };

            if (!string.IsNullOrEmpty(series))
            {
                queryParmeters.Add("Series", series);
            }

            if (!string.IsNullOrEmpty(events))
            {
                queryParmeters.Add("ShowEvents", events);
            }

            if (!string.IsNullOrEmpty(days))
            {
                queryParmeters.Add("Days", days);
            }

            return queryParmeters;
        }
    }
}
