/*
 * Declares the group card calls: listing a group's animals as report rows, graph data, group info
 * and details, and group metadata. Breeding and finishing have separate routes, and each method
 * returns a Task of WebResult. GetGroupInfo and GetGroupDetailsBreeding share /v3/groups/{0} but
 * return different models.
 */
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Group.Breeding;
using ObroMex.Core.Models.Group.Finishing;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.Interfaces.ApiServices {
    public interface IGroupCardApiService {
        /// <summary>
        /// filter, limit and sort are passed with the group id to shape the returned
        /// ReportResponseModel rows.
        /// </summary>
        [ApiUrl("/v3/groups/{0}/animals")]
        Task<WebResult<ReportResponseModel>> GetAllGroupAnimalsBreeding(int entityId, string filter, int limit,
            string sort);

        [ApiUrl("/v3/finishing/groups/{0}/animals")]
        Task<WebResult<ReportResponseModel>> GetAllGroupAnimalsFinishing(int entityId, string filter, int limit,
            string sort);


        //GRAPH
        [ApiUrl("/groups/{0}/graphs/{1}")]
        Task<WebResult<GroupGraphResultModel>> GetGroupGraphDataBreeding(int cowId, int graphId,
            string series = null, string events = null, bool filterHealthAndDim = false);

        /// <summary>
        /// series and events default to null and filterHealthAndDim to false; the id parameter
        /// keeps the name cowId even though the route is for groups.
        /// </summary>
        [ApiUrl("/finishing/groups/{0}/graphs/{1}")]
        Task<WebResult<GroupGraphResultModel>> GetGroupGraphDataFinishing(int cowId, int graphId,
            string series = null, string events = null, bool filterHealthAndDim = false);

        [ApiUrl("/v3/groups/{0}")]
        Task<WebResult<GroupInfoModel>> GetGroupInfo(int entityId);

        //v3 
        [ApiUrl("/v3/groups/{0}")]
        Task<WebResult<GroupCardBreedingModel>> GetGroupDetailsBreeding(int groupId, bool withAvg);

        /// <summary>
        /// Unlike the breeding variant, this takes no withAvg flag.
        /// </summary>
        [ApiUrl("/v3/finishing/groups/{0}")]
        Task<WebResult<GroupCardFinsihginModel>> GetGroupDetailsFinishing(int groupId);

        [ApiUrl("/v3/groups")]
        Task<WebResult<GroupsBreedingMetaDataModel>> GetGroupBreedingMetaData();

        [ApiUrl("/v3/finishing/groups")]
        Task<WebResult<GroupsFinisingMetaDataModel>> GetGroupFinishingMetaData();
    }
}
