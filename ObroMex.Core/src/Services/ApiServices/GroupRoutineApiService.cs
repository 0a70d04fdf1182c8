/*
 * Handles group routine notes and group routine events through HTTP calls. For notes it lists
 * them, fetches their metadata and creates, saves and removes them, for both breeding and
 * finishing. For breeding routine events it lists them, fetches their metadata and creates, edits
 * and deletes them. Each method looks up its URL template by its own method name from the
 * dettacher, formats any id into it and returns the Task from ApiHelper.HttpServiceInstance.
 * Creates use POST with the model as the body, saves and edits use PUT with the id in the path,
 * and removals use DELETE with the id in the path.
 */
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.GroupEvents.Wrappers;
using ObroMex.Core.Models.GroupEvents;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Notes;
using ObroMex.Core.Models.Responses;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObroMex.Core.Services.ApiServices
{
    public class GroupRoutineApiService : IGroupRoutineApiService
    {
        /// <summary>
        /// Set once in the constructor and shared by every method, it resolves URL templates keyed
        /// by the IGroupRoutineApiService method names.
        /// </summary>
        private AttributeDettacher<IGroupRoutineApiService> _dettacher;

        public GroupRoutineApiService()
        {
            _dettacher = AttributeDettacher<IGroupRoutineApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
        }

        public Task<WebResult<GroupRoutineNoteResultModel>> GetNotesList()
        {
            var url = _dettacher.GetUrl(nameof(GetNotesList));

            // Sends no query parameters and no "result" argument; the whole response is read as a
            // GroupRoutineNoteResultModel.
            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupRoutineNoteResultModel>(url);
        }

        public Task<WebResult<GroupRoutineNoteResultModel>> GetNotesListFinishing()
        {
            var url = _dettacher.GetUrl(nameof(GetNotesListFinishing));

            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupRoutineNoteResultModel>(url);
        }

        /// <summary>
        /// Virtual, so a subclass can override how the metadata is fetched. The breeding and
        /// finishing versions differ only in the URL key.
        /// </summary>
        public virtual Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteMetadata>> GetGroupRoutineNoteMetaData()
        {
            var url = _dettacher.GetUrl(nameof(GetGroupRoutineNoteMetaData));
            var parametrs = new Dictionary<string, string>
            {
                { "projection", "metadata" }
            };

            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupRoutineNoteMetadata>(url, parametrs, "result");
        }

        public virtual Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteMetadata>> GetGroupRoutineNoteMetaDataFinishing()
        {
            var url = _dettacher.GetUrl(nameof(GetGroupRoutineNoteMetaDataFinishing));
            var parametrs = new Dictionary<string, string>
            {
                { "projection", "metadata" }
            };

            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupRoutineNoteMetadata>(url, parametrs, "result");
        }

        public Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteModel>> SaveGroupRoutineNote(GroupRoutineNoteModel noteModel)
        {
            var url = _dettacher.GetUrl(nameof(SaveGroupRoutineNote));
            // The id is taken from the model itself. A null noteModel leaves an empty id in the
            // path through string.Format, and the null body is still passed on.
            return ApiHelper.HttpServiceInstance
                .PutAsync<GroupRoutineNoteModel, GroupRoutineNoteModel>(string.Format(url, noteModel?.Id), noteModel, "result");
        }

        public Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteModel>> SaveGroupRoutineNoteFinishing(GroupRoutineNoteModel noteModel)
        {
            var url = _dettacher.GetUrl(nameof(SaveGroupRoutineNoteFinishing));
            return ApiHelper.HttpServiceInstance
                .PutAsync<GroupRoutineNoteModel, GroupRoutineNoteModel>(string.Format(url, noteModel?.Id), noteModel, "result");
        }

        public Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteModel>> CreateGroupRoutineNote(GroupRoutineNoteModel noteModel)
        {
            var url = _dettacher.GetUrl(nameof(CreateGroupRoutineNote));
            // POST goes to the template without an id, and the created note is read back as a
            // GroupRoutineNoteModel.
            return ApiHelper.HttpServiceInstance
                .PostAsync<GroupRoutineNoteModel, GroupRoutineNoteModel>(url, noteModel, "result");
        }

        public Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteModel>> CreateGroupRoutineNoteFinishing(GroupRoutineNoteModel noteModel)
        {
            var url = _dettacher.GetUrl(nameof(CreateGroupRoutineNoteFinishing));
            return ApiHelper.HttpServiceInstance
                .PostAsync<GroupRoutineNoteModel, GroupRoutineNoteModel>(url, noteModel, "result");
        }

        public Task<WebResult<EmpyWebResult>> RemoveGroupRoutineNote(int noteId)
        {
            var url = _dettacher.GetUrl(nameof(RemoveGroupRoutineNote));
            return ApiHelper.HttpServiceInstance
                .DeleteAsync<EmpyWebResult>(string.Format(url, noteId));
        }

        public Task<WebResult<EmpyWebResult>> RemoveGroupRoutineNoteFinishing(int noteId)
        {
            var url = _dettacher.GetUrl(nameof(RemoveGroupRoutineNoteFinishing));
            return ApiHelper.HttpServiceInstance
                .DeleteAsync<EmpyWebResult>(string.Format(url, noteId));
        }

        public Task<WebResult<CollectionResult<GroupRoutineEvent>>> GetGroupRoutineEventsBreeding()
        {
            var url = _dettacher.GetUrl(nameof(GetGroupRoutineEventsBreeding));
            // A plain GET for the list of breeding routine events, read as a CollectionResult with
            // no "result" argument.
            return ApiHelper.HttpServiceInstance
                .GetAsync<CollectionResult<GroupRoutineEvent>>(url);
        }

        public Task<WebResult<GroupRoutineEventsMetadata>> GetGroupRoutineEventsMetadataBreeding()
        {
            var url = _dettacher.GetUrl(nameof(GetGroupRoutineEventsMetadataBreeding));
            var parametrs = new Dictionary<string, string>
            {
                { "projection", "metadata" }
            };
            return ApiHelper.HttpServiceInstance
                .GetAsync<GroupRoutineEventsMetadata>(url, parametrs, "result");
        }

        public Task<WebResult<SingleErrorResultModel>> CreateGroupRoutineEventBreeding(ModifyGroupRoutineEvent routineEvent)
        {
            var url = _dettacher.GetUrl(nameof(CreateGroupRoutineEventBreeding));
            return ApiHelper.HttpServiceInstance
                .PostAsync<ModifyGroupRoutineEvent, SingleErrorResultModel>(url, routineEvent, "result");
        }

        public Task<WebResult<SingleErrorResultModel>> EditGroupRoutineEventBreeding(int groupRoutineEventId, ModifyGroupRoutineEvent routineEvent)
        {
            var url = _dettacher.GetUrl(nameof(EditGroupRoutineEventBreeding));
            // Unlike the note saves, the id comes in as a separate argument rather than from the
            // body, so this code does not tie the path id to the body.
            return ApiHelper.HttpServiceInstance
                .PutAsync<ModifyGroupRoutineEvent, SingleErrorResultModel>(string.Format(url, groupRoutineEventId), routineEvent, "result");
        }

        public Task<WebResult<SingleErrorResultModel>> DeleteGroupRoutineEventBreeding(int groupRoutineEventId)
        {
            var url = _dettacher.GetUrl(nameof(DeleteGroupRoutineEventBreeding));
            // The event id fills {0} in the template, so "events/{0}" with 15 gives "events/15".
            // The response is read as a SingleErrorResultModel.
            return ApiHelper.HttpServiceInstance
                .DeleteAsync<SingleErrorResultModel>(string.Format(url, groupRoutineEventId), "result");
        }
    }
}
