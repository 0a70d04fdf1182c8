/*
 * Reads group card data for breeding and finishing groups: animal reports, graph data, group info,
 * group details and metadata for the groups. Each method fetches its URL template by its own name
 * from the dettacher and builds a query-parameter dictionary. It fills ids into the template with
 * string.Format and returns the Task from ApiHelper.HttpServiceInstance.GetAsync, passing the
 * "result" argument. Breeding and finishing variants share the same shape and differ in URL key
 * and result type.
 */
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Group.Breeding;
using ObroMex.Core.Models.Group.Finishing;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObroMex.Core.Services.ApiServices
{
    public class GroupCardApiService : IGroupCardApiService
    {
        /// <summary>
        /// Set once in the constructor with a lambda that reads the login service's base URL; it
        /// maps this class's method names to URL templates.
        /// </summary>
        private AttributeDettacher<IGroupCardApiService> _dettacher;

        public GroupCardApiService()
        {
            _dettacher = AttributeDettacher<IGroupCardApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
        }

        public Task<WebResult<ReportResponseModel>> GetAllGroupAnimalsBreeding(int entityId, string filter, int limit, string sort)
        {
            var url = _dettacher.GetUrl(nameof(GetAllGroupAnimalsBreeding));
            // The shared helper turns limit, filter and sort into query parameters, while the
            // group id goes into the path instead.
            var parameters = ApiHelper.GetReportQueryParameters(limit, filter, sort);
            return ApiHelper.HttpServiceInstance
                .GetAsync<ReportResponseModel>(string.Format(url, entityId), parameters, "result");
        }

        public Task<WebResult<ReportResponseModel>> GetAllGroupAnimalsFinishing(int entityId, string filter, int limit, string sort)
        {
            var url = _dettacher.GetUrl(nameof(GetAllGroupAnimalsFinishing));
            var parameters = ApiHelper.GetReportQueryParameters(limit, filter, sort);
            return ApiHelper.HttpServiceInstance
                .GetAsync<ReportResponseModel>(string.Format(url, entityId), parameters, "result");
        }

        public Task<WebResult<GroupGraphResultModel>> GetGroupGraphDataBreeding(int cowId, int graphId, string series = null, string events = null, bool filterHealthAndDim = false)
        {
            var url = _dettacher.GetUrl(nameof(GetGroupGraphDataBreeding));
            var parameters = ApiHelper.GetGraphDataQueryParameters(series, events);
            if (filterHealthAndDim)
            {
                // The extra filter=healthAndDim pair is added to the helper's parameters only when
                // filterHealthAndDim is true.
                parameters.Add("filter", "healthAndDim");
            }

            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupGraphResultModel>(string.Format(url, cowId, graphId), parameters, "result");
        }

        public Task<WebResult<GroupGraphResultModel>> GetGroupGraphDataFinishing(int cowId, int graphId, string series = null, string events = null, bool filterHealthAndDim = false)
        {
            var url = _dettacher.GetUrl(nameof(GetGroupGraphDataFinishing));
            var parameters = ApiHelper.GetGraphDataQueryParameters(series, events);
            if (filterHealthAndDim)
            {
                parameters.Add("filter", "healthAndDim");
            }

            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupGraphResultModel>(string.Format(url, cowId, graphId), parameters, "result");
        }

        public Task<WebResult<GroupInfoModel>> GetGroupInfo(int entityId)
        {
            var url = _dettacher.GetUrl(nameof(GetGroupInfo));
            var parameters = new Dictionary<string, string>
            {
                { "projection", "groupInfo" }
            };
            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupInfoModel>(string.Format(url, entityId), parameters, "result");
        }

        public Task<WebResult<GroupCardBreedingModel>> GetGroupDetailsBreeding(int groupId, bool withAvg)
        {
            var url = _dettacher.GetUrl(nameof(GetGroupDetailsBreeding));
            var parameters = new Dictionary<string,string>();

            // When withAvg is false the dictionary stays empty and no projection is sent. When it
            // is true, projection=includeAverages is added.
            if (withAvg)
            {
                parameters.Add("projection", "includeAverages");
            }

            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupCardBreedingModel>(string.Format(url, groupId), parameters, "result");
        }

        public Task<WebResult<GroupCardFinsihginModel>> GetGroupDetailsFinishing(int groupId)
        {
            var url = _dettacher.GetUrl(nameof(GetGroupDetailsFinishing));
            var parameters = new Dictionary<string, string>
            {
                { "projection", "includeAverages" }
            };
            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupCardFinsihginModel>(string.Format(url, groupId), parameters, "result");
        }

        public Task<WebResult<GroupsBreedingMetaDataModel>> GetGroupBreedingMetaData()
        {
            var url = _dettacher.GetUrl(nameof(GetGroupBreedingMetaData));
            var parametrs = new Dictionary<string, string>
            {
                { "projection", "groupsMetaData" }
            };

            // No id is formatted into this URL; the template is used as it was looked up, with
            // only projection=groupsMetaData as the query.
            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupsBreedingMetaDataModel>(url, parametrs, "result");
        }

        public Task<WebResult<GroupsFinisingMetaDataModel>> GetGroupFinishingMetaData()
        {
            var url = _dettacher.GetUrl(nameof(GetGroupFinishingMetaData));
            var parametrs = new Dictionary<string, string>
            {
                { "projection", "groupsMetaData" }
            };

            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupsFinisingMetaDataModel>(url, parametrs, "result");
        }
    }
}
