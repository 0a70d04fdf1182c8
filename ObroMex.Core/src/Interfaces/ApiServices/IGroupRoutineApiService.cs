/*
 * Declares the client contract for group routine notes and events, pairing each note call with a
 * finishing twin whose route gains a "/finishing" prefix. Each method carries only a route
 * template in ApiUrl. Several methods share one route and differ only in parameters and result
 * type, so the route alone does not tell them apart.
 */
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.GroupEvents.Wrappers;
using ObroMex.Core.Models.GroupEvents;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Notes;
using ObroMex.Core.Models.Responses;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObroMex.Core.Interfaces.ApiServices
{
    public interface IGroupRoutineApiService
    {
        /// <summary>
        /// The list and metadata calls below use this same route; only the declared result model
        /// separates them.
        /// </summary>
        [ApiUrl("/grouproutines/notes")]
        Task<WebResult<GroupRoutineNoteResultModel>> GetNotesList();

        [ApiUrl("/finishing/grouproutines/notes")]
        Task<WebResult<GroupRoutineNoteResultModel>> GetNotesListFinishing();

        [ApiUrl("/grouproutines/notes")]
        Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteMetadata>> GetGroupRoutineNoteMetaData();

        [ApiUrl("/finishing/grouproutines/notes")]
        Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteMetadata>> GetGroupRoutineNoteMetaDataFinishing();

        /// <summary>
        /// The route has a "{0}" slot, but the only argument is the note model, so the slot can
        /// only be filled from that model.
        /// </summary>
        [ApiUrl("/grouproutines/notes/{0}")]
        Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteModel>> SaveGroupRoutineNote(GroupRoutineNoteModel noteModel);

        [ApiUrl("/finishing/grouproutines/notes/{0}")]
        Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteModel>> SaveGroupRoutineNoteFinishing(GroupRoutineNoteModel noteModel);

        [ApiUrl("/grouproutines/notes")]
        Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteModel>> CreateGroupRoutineNote(GroupRoutineNoteModel noteModel);

        [ApiUrl("/finishing/grouproutines/notes")]
        Task<ObroMex.Core.Models.Infra.WebResult<GroupRoutineNoteModel>> CreateGroupRoutineNoteFinishing(GroupRoutineNoteModel noteModel);

        /// <summary>
        /// Here the "{0}" slot matches the single noteId argument, and the result carries no
        /// payload.
        /// </summary>
        [ApiUrl("/grouproutines/notes/{0}")]
        Task<WebResult<EmpyWebResult>> RemoveGroupRoutineNote(int noteId);

        [ApiUrl("/finishing/grouproutines/notes/{0}")]
        Task<WebResult<EmpyWebResult>> RemoveGroupRoutineNoteFinishing(int noteId);

        /// <summary>
        /// In this interface, event calls exist only for breeding, use the unprefixed route and
        /// have no finishing twin.
        /// </summary>
        [ApiUrl("/grouproutines/events")]
        Task<WebResult<CollectionResult<GroupRoutineEvent>>> GetGroupRoutineEventsBreeding();

        [ApiUrl("/grouproutines/events")]
        Task<WebResult<GroupRoutineEventsMetadata>> GetGroupRoutineEventsMetadataBreeding();

        [ApiUrl("/grouproutines/events")]
        Task<WebResult<SingleErrorResultModel>> CreateGroupRoutineEventBreeding(ModifyGroupRoutineEvent routineEvent);

        /// <summary>
        /// The route's "{0}" slot lines up with the leading groupRoutineEventId argument, ahead of
        /// the body model.
        /// </summary>
        [ApiUrl("/grouproutines/events/{0}")]
        Task<WebResult<SingleErrorResultModel>> EditGroupRoutineEventBreeding(int groupRoutineEventId, ModifyGroupRoutineEvent routineEvent);

        [ApiUrl("/grouproutines/events/{0}")]
        Task<WebResult<SingleErrorResultModel>> DeleteGroupRoutineEventBreeding(int groupRoutineEventId);
    }
}
