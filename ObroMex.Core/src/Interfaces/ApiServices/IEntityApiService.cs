/*
 * Declares the calls that create, edit and remove animals, finishing branches and groups, plus the
 * search list. Breeding and finishing variants sit on separate routes, with /finishing or
 * /v3/finishing prefixes. Every method returns a Task of WebResult, and most mutations return
 * ErrorModelResult. Edit and remove methods for one kind of entity share a template.
 */
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Branches;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.GrouupBranch;
using ObroMex.Core.Models.Group.Breeding;
using ObroMex.Core.Models.Group.Finishing;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Search;

namespace ObroMex.Core.Interfaces.ApiServices {
    public interface IEntityApiService {
        /// <summary>
        /// Female and male creation use separate routes and models for each kind of animal.
        /// </summary>
        [ApiUrl("/animals/cows")]
        Task<WebResult<ErrorModelResult>> AddFemale(NewFemaleModel cowModel);

        [ApiUrl("/animals/males")]
        Task<WebResult<ErrorModelResult>> AddMale(NewMaleModel model);

        [ApiUrl("/finishing/animals/cows")]
        Task<WebResult<ErrorModelResult>> AddFinishingFemale(NewFinishingFemaleModel cowModel);

        [ApiUrl("/finishing/animals/males")]
        Task<WebResult<ErrorModelResult>> AddFinishingMale(NewFinishingMaleModel model);


        /// <summary>
        /// Overloaded with the EditBranchFinishing below on the same route; C# overload resolution
        /// picks one by the argument's type, BranchFinishingModel or GroupBranchFinishing, and the
        /// two return different result types.
        /// </summary>
        [ApiUrl("/finishing/groupbranches")]
        Task<WebResult<BranchFinishingModel>> EditBranchFinishing(BranchFinishingModel branchDetails);

        [ApiUrl("/finishing/groupbranches")]
        Task<WebResult<ErrorModelResult>> CreateBranchFinishing(GroupBranchFinishing model);

        [ApiUrl("/finishing/groupbranches")]
        Task<WebResult<ErrorModelResult>> EditBranchFinishing(GroupBranchFinishing model);

        [ApiUrl("/finishing/groupbranches/{0}")]
        Task<WebResult<ErrorModelResult>> RemoveBranchFinishing(int entityId);


        /// <summary>
        /// Takes only the group model for a template with a {0} slot, while RemoveGroup passes the
        /// entityId directly.
        /// </summary>
        [ApiUrl("/v3/groups/{0}")]
        Task<WebResult<GroupEditBreedingModel>> EditGroupBreeding(GroupEditBreedingModel groupDetails);

        [ApiUrl("/v3/groups")]
        Task<WebResult<GroupEditBreedingModel>> CreateGroupBreeding(GroupEditBreedingModel groupModel);

        [ApiUrl("/v3/finishing/groups/{0}")]
        Task<WebResult<GroupEditFinishModel>> EditGroupFinishing(GroupEditFinishModel groupDetails);

        [ApiUrl("/v3/finishing/groups")]
        Task<WebResult<GroupEditFinishModel>> CreateGroupFinishing(GroupEditFinishModel groupModel);

        [ApiUrl("/v3/groups/{0}")]
        Task<WebResult<ErrorModelResult>> RemoveGroup(int entityId);

        [ApiUrl("/v3/finishing/groups/{0}")]
        Task<WebResult<ErrorModelResult>> RemoveGroupFinishing(int entityId);

        /// <summary>
        /// Takes no parameters and returns the searchable entities as a CollectionResult.
        /// </summary>
        [ApiUrl("/search")]
        Task<WebResult<CollectionResult<SearchEntity>>> GetSearchEntities();
    }
}
