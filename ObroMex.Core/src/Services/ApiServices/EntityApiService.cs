/*
 * Sends create, edit and delete requests for animals, groups and finishing branches, and fetches
 * the searchable entity list, over HTTP. Each method looks up its URL template by its own name
 * through the dettacher built in the constructor. It fills any id into that template with
 * string.Format and hands the call to ApiHelper.HttpServiceInstance, returning that Task directly
 * without awaiting it. The class keeps no state besides the dettacher, so its methods can be
 * called in any order.
 */
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Branches;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Group.Breeding;
using ObroMex.Core.Models.Group.Finishing;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.GrouupBranch;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Search;
using System.Threading.Tasks;

namespace ObroMex.Core.Services.ApiServices
{
    public class EntityApiService : IEntityApiService
    {
        /// <summary>
        /// Resolves URL templates for the IEntityApiService methods; it is set once in the
        /// constructor and read by every method.
        /// </summary>
        private AttributeDettacher<IEntityApiService> _dettacher;

        public EntityApiService()
        {
            // A lambda that reads ApiHelper.LoginServiceInstance.BaseUrl is handed over instead of
            // the value itself, and the base address is read whenever that lambda is invoked.
            _dettacher = AttributeDettacher<IEntityApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
        }

        public Task<WebResult<ErrorModelResult>> AddFemale(NewFemaleModel cowModel)
        {
            // The method name is the lookup key, so renaming this method changes which URL
            // template is found.
            var url = _dettacher.GetUrl(nameof(AddFemale));
            return ApiHelper.HttpServiceInstance
                .PostAsync<NewFemaleModel, ErrorModelResult>(url, cowModel, "result");
        }

        public Task<WebResult<ErrorModelResult>> AddMale(NewMaleModel model)
        {
            var url = _dettacher.GetUrl(nameof(AddMale));
            return ApiHelper.HttpServiceInstance
                .PostAsync<NewMaleModel, ErrorModelResult>(url, model, "result");
        }

        public Task<WebResult<ErrorModelResult>> AddFinishingFemale(NewFinishingFemaleModel cowModel)
        {
            var url = _dettacher.GetUrl(nameof(AddFinishingFemale));
            return ApiHelper.HttpServiceInstance
                .PostAsync<NewFinishingFemaleModel, ErrorModelResult>(url, cowModel, "result");
        }

        public Task<WebResult<ErrorModelResult>> AddFinishingMale(NewFinishingMaleModel model)
        {
            var url = _dettacher.GetUrl(nameof(AddFinishingMale));
            return ApiHelper.HttpServiceInstance
                .PostAsync<NewFinishingMaleModel, ErrorModelResult>(url, model, "result");
        }

        public Task<WebResult<GroupEditBreedingModel>> CreateGroupBreeding(GroupEditBreedingModel groupModel)
        {
            // Unlike the Add methods, no "result" argument is passed, and the response is read as
            // the same model type that was sent.
            var url = _dettacher.GetUrl(nameof(CreateGroupBreeding));
            return ApiHelper.HttpServiceInstance
                .PostAsync<GroupEditBreedingModel, GroupEditBreedingModel>(url, groupModel);
        }

        public Task<WebResult<GroupEditFinishModel>> CreateGroupFinishing(GroupEditFinishModel groupModel)
        {
            var url = _dettacher.GetUrl(nameof(CreateGroupFinishing));
            return ApiHelper.HttpServiceInstance
                .PostAsync<GroupEditFinishModel, GroupEditFinishModel>(url, groupModel);
        }

        public Task<WebResult<ErrorModelResult>> RemoveGroup(int entityId)
        {
            var url = _dettacher.GetUrl(nameof(RemoveGroup));
            return ApiHelper.HttpServiceInstance
                .DeleteAsync<ErrorModelResult>(string.Format(url, entityId), "result");
        }

        public Task<WebResult<ErrorModelResult>> RemoveGroupFinishing(int entityId)
        {
            var url = _dettacher.GetUrl(nameof(RemoveGroupFinishing));
            return ApiHelper.HttpServiceInstance
                .DeleteAsync<ErrorModelResult>(string.Format(url, entityId), "result");
        }

        public Task<WebResult<ErrorModelResult>> CreateBranchFinishing(GroupBranchFinishing model)
        {
            var url = _dettacher.GetUrl(nameof(CreateBranchFinishing));
            return ApiHelper.HttpServiceInstance
                .PostAsync<GroupBranchFinishing, ErrorModelResult>(url, model, "result");
        }

        public Task<WebResult<ErrorModelResult>> EditBranchFinishing(GroupBranchFinishing model)
        {
            var url = _dettacher.GetUrl(nameof(EditBranchFinishing));
            return ApiHelper.HttpServiceInstance
                .PutAsync<GroupBranchFinishing, ErrorModelResult>(url, model, "result");
        }

        public Task<WebResult<ErrorModelResult>> RemoveBranchFinishing(int entityId)
        {
            var url = _dettacher.GetUrl(nameof(RemoveBranchFinishing));
            return ApiHelper.HttpServiceInstance
                .DeleteAsync<ErrorModelResult>(string.Format(url, entityId), "result");
        }

        public Task<WebResult<BranchFinishingModel>> EditBranchFinishing(BranchFinishingModel branchDetails)
        {
            // nameof yields the same name for both EditBranchFinishing overloads, so both look up
            // the same URL template. They differ only in body type, response type and the "result"
            // argument.
            var url = _dettacher.GetUrl(nameof(EditBranchFinishing));
            return ApiHelper.HttpServiceInstance
                .PutAsync<BranchFinishingModel, BranchFinishingModel>(url, branchDetails);
        }

        public Task<WebResult<GroupEditBreedingModel>> EditGroupBreeding(GroupEditBreedingModel groupDetails)
        {
            var url = _dettacher.GetUrl(nameof(EditGroupBreeding));
            return ApiHelper.HttpServiceInstance
                .PutAsync<GroupEditBreedingModel, GroupEditBreedingModel>(string.Format(url, groupDetails?.Id), groupDetails);
        }

        public Task<WebResult<GroupEditFinishModel>> EditGroupFinishing(GroupEditFinishModel groupDetails)
        {
            var url = _dettacher.GetUrl(nameof(EditGroupFinishing));
            return ApiHelper.HttpServiceInstance
                .PutAsync<GroupEditFinishModel, GroupEditFinishModel>(string.Format(url, groupDetails?.Id), groupDetails);
        }

        public Task<WebResult<CollectionResult<SearchEntity>>> GetSearchEntities()
        {
            var url = _dettacher.GetUrl(nameof(GetSearchEntities));
            // A plain GET with no query parameters and no "result" argument.
            return ApiHelper.HttpServiceInstance
                .GetAsync<CollectionResult<SearchEntity>>(url);
        }
    }
}
