using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Branches;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.Interfaces.ApiServices
{
    /// <summary>
    /// Branch card calls. In each ApiUrl, {0} is filled with the branch entity id.
    /// </summary>
    public interface IBranchCardApiService
    {
        /// <summary>
        /// Load all animals in branch, cows and heifers
        /// </summary>
        /// <param name="entityId">branch entity id</param>
        /// <param name="filter">e.g. lc, &amp;s, !26080-2, &amp;5f, &amp;d, &amp;m, &amp;w&amp;mdtd&gt;=21-11-2017</param>
        /// <param name="limit">limit animals to output in request, 1000 recommended</param>
        /// <param name="sort">sorting by fields example: pen_id, chute_id, last_trans_date</param>
        /// <returns>report response object containing animals in branch</returns>
        [ApiUrl("/finishing/groupbranches/{0}/groups")]
        Task<WebResult<ReportResponseModel>> GetAllBranchAnimalsFinishing(int entityId, string filter, int limit, string sort);

        /// <summary>
        /// Load branch data from server
        /// </summary>
        /// <param name="entityId">branch entity id</param>
        /// <returns>branch card info server response</returns>
        [ApiUrl("/finishing/groupbranches/{0}")]
        Task<WebResult<BranchDetailsFinishingModel>> GetBranchInfo(int entityId);

        /// <summary>
        /// Get graph data for specified branch id
        /// </summary>
        /// <param name="cowId">branch entity id</param>
        /// <param name="graphId">Graph Id</param>
        /// <param name="series">Series to get</param>
        /// <param name="events">Events to get</param>
        /// <returns>GraphResultModel</returns>
        [ApiUrl("/finishing/groupbranches/{0}/graphs/{1}")]
        Task<WebResult<GraphResultModel>> GetBranchGraphData(int cowId, int graphId, string series = null, string events = null);
    }
}
