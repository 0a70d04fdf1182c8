/*
 * Reads, saves and resets the setup of a graph, identified by a GraphType whose integer value is
 * placed into each URL template. Reading and resetting are both GET requests that differ only in
 * the projection query value. Saving is a PUT of the setup model. The generic methods let the
 * caller choose which BaseSetupModel subclass the response is read as.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.Services.ApiServices
{
    public class CardsApiService : ICardsApiService
    {
        private AttributeDettacher<ICardsApiService> _dettacher;

        public CardsApiService()
        {
            _dettacher = AttributeDettacher<ICardsApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
        }

        public Task<WebResult<T>> GetSetup<T>(GraphType graphType) where T : BaseSetupModel
        {
            // The enum is cast to int so the URL holds its numeric value. Without the cast,
            // string.Format would insert the enum member's name.
            var url = string.Format(_dettacher.GetUrl(nameof(GetSetup)), (int)graphType);
            var queryParams = new Dictionary<string, string>
            {
                { "projection", "getsetup" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<T>(url, queryParams, "result");
        }

        public Task<WebResult<SetupResultModel>> SetSetup(GraphType graphType, BaseSetupModel setupModel)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(SetSetup)), (int)graphType);
            return ApiHelper.HttpServiceInstance.PutAsync<BaseSetupModel, SetupResultModel>(url, setupModel);
        }

        public Task<WebResult<T>> ResetSetup<T>(GraphType graphType) where T : BaseSetupModel
        {
            var url = string.Format(_dettacher.GetUrl(nameof(ResetSetup)), (int)graphType);
            var queryParams = new Dictionary<string, string>
            {
                { "projection", "resetsetup" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<T>(url, queryParams, "result");
        }

        /// <summary>
        /// Sends the same request as ResetSetup but types the response as object, for callers that
        /// do not have a concrete setup model. It looks up its own template key,
        /// nameof(ResetSetupAsObject).
        /// </summary>
        public Task<WebResult<object>> ResetSetupAsObject(GraphType graphType)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(ResetSetupAsObject)), (int)graphType);
            var queryParams = new Dictionary<string, string>
            {
                { "projection", "resetsetup" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<object>(url, queryParams, "result");
        }
    }
}
