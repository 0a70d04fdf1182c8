/*
 * Routes each data request of the app either to a sub-service of the API service (branch, cow and
 * group cards, dashboard, entities, routines, LED, reports, setup, sires, sorting, working lists)
 * or to the local cache, and runs almost every call on the thread pool through Task.Run. Most
 * members forward one call unchanged. A few combine the two sources: some reads use the cache
 * only, GetAllKpi and GetLedReportList try the cache before the server, and the favorite-report,
 * premium-trial and sire writes call the server first and then pass its answer on to a cache. The
 * state they share is the two resolved services plus the CacheHelper entries "LedReportList" and
 * "PremiumTrial". No call order is needed beyond registering both services in the container before
 * an instance is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Branches;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.ExpectedCalving;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Compatibility;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.DataSharing;
using ObroMex.Core.Models.Details;
using ObroMex.Core.Models.Dashboard;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Group.Breeding;
using ObroMex.Core.Models.Group.Finishing;
using ObroMex.Core.Models.GroupEvents;
using ObroMex.Core.Models.GroupEvents.Wrappers;
using ObroMex.Core.Models.GrouupBranch;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.KPI;
using ObroMex.Core.Models.Led;
using ObroMex.Core.Models.LedLightning;
using ObroMex.Core.Models.LedLightning.API;
using ObroMex.Core.Models.Notes;
using ObroMex.Core.Models.Outbox;
using ObroMex.Core.Models.Requests;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.System.About;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.Models.System.Login;
using ObroMex.Core.Models.Timeline;
using ObroMex.Core.Models.WorkingList.ApiModels;
using MvvmCross;

namespace ObroMex.Core.Services
{
    /// <summary>
    /// Main data service that provide main logic flow for Data, will be the middle men between
    /// Cache and Api Service.
    /// </summary>
    public class DataService : IDataService
    {
        #region Service' Definitions

        /// <summary>
        /// Both services are resolved from the MvvmCross container when the instance is built, so
        /// they must be registered before any DataService is created.
        /// </summary>
        private readonly IApiService _apiService = Mvx.IoCProvider.Resolve<IApiService>();
        /// <summary>
        /// Used by the cache-only reads (setups, reports, maintenance calls, search entities,
        /// sires) and by the cache updates after the favorite-report and sire server calls; the LED
        /// report list and the premium trial go through the static CacheHelper instead.
        /// </summary>
        private readonly ILocalCacheService _localCache = Mvx.IoCProvider.Resolve<ILocalCacheService>();

        #endregion

        #region IBranchCardApiService Implemetation

        /// <summary>
        /// Forwards the branch's finishing animal list request with filter, limit and sort
        /// unchanged; the task returned by Task.Run completes with the API result or faults with
        /// the API call's exception.
        /// </summary>
        public Task<WebResult<ReportResponseModel>> GetAllBranchAnimalsFinishing(int entityId, string filter, int limit, string sort) => Task.Run(async () => await _apiService.BranchCard.GetAllBranchAnimalsFinishing(entityId, filter, limit, sort));

        /// <summary>
        /// Branch details come straight from the server on each call; nothing is cached here.
        /// </summary>
        public Task<WebResult<BranchDetailsFinishingModel>> GetBranchInfo(int entityId) => Task.Run(async () => await _apiService.BranchCard.GetBranchInfo(entityId));

        /// <summary>
        /// The first id, the graph id and the optional series and events strings reach the branch
        /// graph call unchanged; null is passed on when the caller omits series or events.
        /// </summary>
        public Task<WebResult<GraphResultModel>> GetBranchGraphData(int cowId, int graphId, string series = null, string events = null) => Task.Run(async () => await _apiService.BranchCard.GetBranchGraphData(cowId, graphId, series, events));

        #endregion

        #region ICardsApiService Implementation

        /// <summary>
        /// Setups are read from the local cache only; saving and resetting below go to the server.
        /// </summary>
        public virtual Task<WebResult<T>> GetSetup<T>(GraphType graphType) where T : BaseSetupModel => Task.Run(async () => await _localCache.GetSetup<T>(graphType));

        /// <summary>
        /// Writes only to the server; this method does not touch the local cache that GetSetup
        /// reads from.
        /// </summary>
        public virtual Task<WebResult<SetupResultModel>> SetSetup(GraphType graphType, BaseSetupModel setupModel) => Task.Run(async () => await _apiService.Cards.SetSetup(graphType, setupModel));

        /// <summary>
        /// The caller picks the concrete setup type T, which must derive from BaseSetupModel, and
        /// the server's reset result is returned typed as T.
        /// </summary>
        public virtual Task<WebResult<T>> ResetSetup<T>(GraphType graphType) where T : BaseSetupModel => Task.Run(async () => await _apiService.Cards.ResetSetup<T>(graphType));

        /// <summary>
        /// Same reset as ResetSetup but with an untyped object result, for callers that hold only a
        /// GraphType and no setup type.
        /// </summary>
        public virtual Task<WebResult<object>> ResetSetupAsObject(GraphType graphType) => Task.Run(async () => await _apiService.Cards.ResetSetupAsObject(graphType));

        #endregion
        
        #region ICowCardApiService Implementation

        /// <summary>
        /// Loads the cow's events from the server each time; no cache lookup is made.
        /// </summary>
        public virtual Task<WebResult<CowEventsResult>> GetCowEvents(int cowId) => Task.Run(async () => await _apiService.CowCard.GetCowEvents(cowId));

        /// <summary>
        /// Breeding timeline for one animal id, fetched from the server; the finishing variant
        /// below uses the same id but a separate endpoint.
        /// </summary>
        public virtual Task<WebResult<TimelineBreedingResult>> GetAnimalTimelineBreeding(int animalId) => Task.Run(async () => await _apiService.CowCard.GetAnimalTimelineBreeding(animalId));

        /// <summary>
        /// Finishing counterpart of the breeding timeline; callers choose between the two by herd
        /// mode.
        /// </summary>
        public virtual Task<WebResult<TimelineFinishResult>> GetAnimalTimelineFinishing(int animalId) => Task.Run(async () => await _apiService.CowCard.GetAnimalTimelineFinishing(animalId));

        /// <summary>
        /// Returns the events that can be created for this cow, as reported by the server.
        /// </summary>
        public virtual Task<WebResult<CollectionResult<AvailableEventsModel>>> GetAvailableEvents(int cowId) => Task.Run(async () => await _apiService.CowCard.GetAvailableEvents(cowId));

        /// <summary>
        /// The event model is sent as the base type, so the concrete event subtype the caller built
        /// is what reaches the API service.
        /// </summary>
        public virtual Task<WebResult<CreateCowEventResult>> CreateEvent(BaseEventModel cowEvent) => Task.Run(async () => await _apiService.CowCard.CreateEvent(cowEvent));

        /// <summary>
        /// Both the cow id and the event id are passed alongside the edited model; the server's
        /// create-style result is returned for edits too.
        /// </summary>
        public virtual Task<WebResult<CreateCowEventResult>> EditEvent(int cowId, int eventId, BaseEventModel cowEvent) => Task.Run(async () => await _apiService.CowCard.EditEvent(cowId, eventId, cowEvent));

        /// <summary>
        /// Removal returns an empty result type, so callers can only inspect its error state.
        /// </summary>
        public virtual Task<WebResult<EmpyWebResult>> RemoveEvent(int cowId, int eventId) => Task.Run(async () => await _apiService.CowCard.RemoveEvent(cowId, eventId));

        /// <summary>
        /// Sends the event to stop and returns the server's version of the event.
        /// </summary>
        public virtual Task<WebResult<BaseEventModel>> StopEvent(BaseEventModel cowEvent) => Task.Run(async () => await _apiService.CowCard.StopEvent(cowEvent));

        /// <summary>
        /// The caller chooses the metadata type T to match the event type string; no check here
        /// ties T to eventType.
        /// </summary>
        public virtual Task<WebResult<T>> GetEventMetaData<T>(int cowId, string eventType) => Task.Run(async () => await _apiService.CowCard.GetEventMetaData<T>(cowId, eventType));

        /// <summary>
        /// Breeding and finishing animal info use separate endpoints but share the AnimalInfoModel
        /// result type.
        /// </summary>
        public virtual Task<WebResult<AnimalInfoModel>> GetAnimalInfo(int entityId) => Task.Run(async () => await _apiService.CowCard.GetAnimalInfo(entityId));

        public virtual Task<WebResult<AnimalInfoModel>> GetFinishingAnimalInfo(int entityId) => Task.Run(async () => await _apiService.CowCard.GetFinishingAnimalInfo(entityId));

        /// <summary>
        /// Full animal details for the breeding side, read from the server.
        /// </summary>
        public virtual Task<WebResult<AnimalDetailsResult>> GetAnimalDetails(int cowId) => Task.Run(async () => await _apiService.CowCard.GetAnimalDetails(cowId));

        public virtual Task<WebResult<AnimalDetailsResult>> GetFinishingAnimalDetails(int cowId) => Task.Run(async () => await _apiService.CowCard.GetFinishingAnimalDetails(cowId));

        /// <summary>
        /// Metadata for the details form, fetched separately from the details themselves.
        /// </summary>
        public virtual Task<WebResult<AnimalInfoMetaDataModel>> GetAnimalDetailsMetaData(int cowId) => Task.Run(async () => await _apiService.CowCard.GetAnimalDetailsMetaData(cowId));

        public virtual Task<WebResult<AnimalInfoMetaDataModel>> GetFinishingAnimalDetailsMetaData(int cowId) => Task.Run(async () => await _apiService.CowCard.GetFinishingAnimalDetailsMetaData(cowId));

        /// <summary>
        /// Sends a CowDetailsModel and returns the server's version of it.
        /// </summary>
        public virtual Task<WebResult<CowDetailsModel>> EditCowDetails(int cowId, CowDetailsModel cowDetails) => Task.Run(async () => await _apiService.CowCard.EditCowDetails(cowId, cowDetails));

        /// <summary>
        /// Details edits take an AnimalDetailsRequest and return the full AnimalDetailsResult; the
        /// finishing variant below has the same shape.
        /// </summary>
        public virtual Task<WebResult<AnimalDetailsResult>> EditAnimalDetails(int animalId, AnimalDetailsRequest details) => Task.Run(async () => await _apiService.CowCard.EditAnimalDetails(animalId, details));

        public virtual Task<WebResult<AnimalDetailsResult>> EditFinishingAnimalDetails(int animalId, AnimalDetailsRequest details) => Task.Run(async () => await _apiService.CowCard.EditFinishingAnimalDetails(animalId, details));

        /// <summary>
        /// Herd-wide metadata calls take no arguments; breeding uses separate cow and male result
        /// types, finishing shares AnimalsMetadata for both.
        /// </summary>
        public virtual Task<WebResult<CowsMetadata>> GetCowMetaData() => Task.Run(async () => await _apiService.CowCard.GetCowMetaData());

        public virtual Task<WebResult<MalesMetadata>> GetMalesMetaData() => Task.Run(async () => await _apiService.CowCard.GetMalesMetaData());

        public virtual Task<WebResult<AnimalsMetadata>> GetFinishingCowMetaData() => Task.Run(async () => await _apiService.CowCard.GetFinishingCowMetaData());

        public virtual Task<WebResult<AnimalsMetadata>> GetFinishingMalesMetaData() => Task.Run(async () => await _apiService.CowCard.GetFinishingMalesMetaData());

        /// <summary>
        /// The optional days string is forwarded with series and events; all three default to null
        /// when omitted.
        /// </summary>
        public virtual Task<WebResult<CowGraphResultModel>> GetCowGraphDataBreeding(int cowId, int graphId, string series = null, string events = null, string days = null) => Task.Run(async () => await _apiService.CowCard.GetCowGraphDataBreeding(cowId, graphId, series, events, days));

        /// <summary>
        /// Finishing graph data, with the same parameters and defaults as the breeding graph call.
        /// </summary>
        public virtual Task<WebResult<CowGraphResultModel>> GetCowGraphDataFinishing(int cowId, int graphId, string series = null, string events = null, string days = null) => Task.Run(async () => await _apiService.CowCard.GetCowGraphDataFinishing(cowId, graphId, series, events, days));

        #endregion
        #region IDashboardApiService Implementation

        /// <summary>
        /// The new flag is sent to both the server and the report cache that GetAllReports filters
        /// by IsFavorite, so the favorite list follows the cache, not a fresh server read.
        /// </summary>
        public virtual Task<WebResult<UpdateResponse>> SetReportIsFavorite(int reportId, bool isFavorite) => Task.Run(async () =>
        {
            // Declared before the try so the catch path still returns whatever the server call had
            // assigned.
            WebResult<UpdateResponse> result = null;
            try
            {
                // The server call comes first so the cache update below receives the server's
                // answer and can decide from it whether to change the cached report.
                result = await _apiService.Dashboard.SetReportIsFavorite(reportId, isFavorite);

                //update cached report
                await _localCache.SetReportIsFavorite(result, reportId, isFavorite);
            }
            catch (Exception e)
            {
                // Any exception from the server call or the cache update is logged and swallowed;
                // the caller then gets null if the server call threw, or the server result if only
                // the cache update threw, never an exception.
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(e);
            }
            // Callers must handle a null result, since that is what comes back when the server
            // call fails with an exception.
            return result;
        });

        /// <summary>
        /// ConfigureAwait(false) on both awaits lets each continuation resume on any thread-pool
        /// thread.
        /// </summary>
        public virtual Task<WebResult<List<KpiModel>>> GetAllKpi() => Task.Run(async () =>
        {
            var localCache = await _localCache.GetAllServerKpis().ConfigureAwait(false);
            // The cached KPI list is returned only when it has at least one item; a missing cache
            // entry, a null result or an empty list all fall through to the server call, so an
            // empty cache never hides the server's KPIs.
            if (localCache?.Data.IsNotNullOrEmpty() == true)
                return localCache;

            // The server result is returned as is and never written into the KPI cache here, so
            // every call made while the cache is empty asks the server again.
            return await _apiService.Dashboard.GetAllKpi().ConfigureAwait(false);
        });

        /// <summary>
        /// Unlike GetAllKpi, favorite KPIs always come from the server and skip the cache.
        /// </summary>
        public Task<WebResult<List<KpiModel>>> GetFavoriteKpi() => Task.Run(async () => await _apiService.Dashboard.GetFavoriteKpi());

        /// <summary>
        /// Only the server is updated; the KPI cache that GetAllKpi reads is not changed here.
        /// </summary>
        public virtual Task<WebResult<ErrorModelResult>> UpdateFavoriteKpi(FavoriteKpiBase favorite) => Task.Run(async () => await _apiService.Dashboard.UpdateFavoriteKpi(favorite));

        /// <summary>
        /// The filter assigns a new list to Data on the result object that the cache returned.
        /// </summary>
        public virtual Task<WebResult<List<ReportHeaderModel>>> GetAllReports(bool favoriteOnly) => Task.Run(async () =>
        {
            // Reports come only from the local cache here; the server is never asked, so a cold
            // cache yields whatever the cache returns, including null.
            var res = await _localCache.GetAllReports();
            // Filtering runs only when the cached list has items; a null result or empty list is
            // returned untouched. Finishing reports are always dropped, and when favoriteOnly is
            // true only favorites remain. Example: three cached reports, one Finishing and one
            // favorite Breeding, with favoriteOnly true leaves one report.
            if (res != null && res.Data.IsNotNullOrEmpty())
                res.Data = res.Data.Where(x => x.Category != ReportCategory.Finishing && (!favoriteOnly || x.IsFavorite)).ToList();

            return res;
        });

        /// <summary>
        /// Maintenance calls are served only from the local cache.
        /// </summary>
        public virtual Task<WebResult<List<AlertModel>>> GetMaintenanceCall() => Task.Run(async () => await _localCache.GetMaintenanceCall());

        #endregion

        #region IEntityApiService Implementation
        /// <summary>
        /// Search entities are served only from the local cache, never fetched here from the
        /// server.
        /// </summary>
        public virtual Task<WebResult<CollectionResult<SearchEntity>>> GetSearchEntities() => Task.Run(async () => await _localCache.GetSearchEntities());

        /// <summary>
        /// Adding animals goes only to the server; the search entities cache served by
        /// GetSearchEntities is not updated by these calls.
        /// </summary>
        public virtual Task<WebResult<ErrorModelResult>> AddFemale(NewFemaleModel cowModel) => Task.Run(async () => await _apiService.Entity.AddFemale(cowModel));

        public virtual Task<WebResult<ErrorModelResult>> AddMale(NewMaleModel cowModel) => Task.Run(async () => await _apiService.Entity.AddMale(cowModel));

        /// <summary>
        /// Finishing females and males have their own request models and endpoints.
        /// </summary>
        public virtual Task<WebResult<ErrorModelResult>> AddFinishingFemale(NewFinishingFemaleModel cowModel) => Task.Run(async () => await _apiService.Entity.AddFinishingFemale(cowModel));

        public virtual Task<WebResult<ErrorModelResult>> AddFinishingMale(NewFinishingMaleModel model) => Task.Run(async () => await _apiService.Entity.AddFinishingMale(model));

        /// <summary>
        /// This overload takes a GroupBranchFinishing and returns only an error result; another
        /// overload takes a BranchFinishingModel and returns the edited model.
        /// </summary>
        public virtual Task<WebResult<ErrorModelResult>> EditBranchFinishing(GroupBranchFinishing model) => Task.Run(async () => await _apiService.Entity.EditBranchFinishing(model));

        /// <summary>
        /// Removes the branch by entity id on the server.
        /// </summary>
        public virtual Task<WebResult<ErrorModelResult>> RemoveBranchFinishing(int entityId) => Task.Run(async () => await _apiService.Entity.RemoveBranchFinishing(entityId));

        // Direct api request
        public Task<WebResult<BranchFinishingModel>> EditBranchFinishing(BranchFinishingModel branchDetails) => Task.Run(async () => await _apiService.Entity.EditBranchFinishing(branchDetails));

        /// <summary>
        /// Creates a finishing branch from the same model type used for editing it.
        /// </summary>
        public virtual Task<WebResult<ErrorModelResult>> CreateBranchFinishing(GroupBranchFinishing model) => Task.Run(async () => await _apiService.Entity.CreateBranchFinishing(model));

        /// <summary>
        /// Group edit and create send and return the same model type, so callers get back the
        /// server's version of the group.
        /// </summary>
        public virtual Task<WebResult<GroupEditBreedingModel>> EditGroupBreeding(GroupEditBreedingModel groupDetails) => Task.Run(async () => await _apiService.Entity.EditGroupBreeding(groupDetails));

        public virtual Task<WebResult<GroupEditBreedingModel>> CreateGroupBreeding(GroupEditBreedingModel groupModel) => Task.Run(async () => await _apiService.Entity.CreateGroupBreeding(groupModel));

        /// <summary>
        /// Finishing group edits mirror the breeding ones with GroupEditFinishModel.
        /// </summary>
        public virtual Task<WebResult<GroupEditFinishModel>> EditGroupFinishing(GroupEditFinishModel groupDetails) => Task.Run(async () => await _apiService.Entity.EditGroupFinishing(groupDetails));

        public virtual Task<WebResult<GroupEditFinishModel>> CreateGroupFinishing(GroupEditFinishModel groupModel) => Task.Run(async () => await _apiService.Entity.CreateGroupFinishing(groupModel));

        /// <summary>
        /// Breeding and finishing groups are removed through separate endpoints.
        /// </summary>
        public virtual Task<WebResult<ErrorModelResult>> RemoveGroup(int entityId) => Task.Run(async () => await _apiService.Entity.RemoveGroup(entityId));

        public virtual Task<WebResult<ErrorModelResult>> RemoveGroupFinishing(int entityId) => Task.Run(async () => await _apiService.Entity.RemoveGroupFinishing(entityId));

        #endregion

        #region IGroupCardApiService Implementation

        /// <summary>
        /// Argument order here is entity id, filter, limit, sort, and all of them pass to the group
        /// card service unchanged.
        /// </summary>
        public Task<WebResult<ReportResponseModel>> GetAllGroupAnimalsBreeding(int entityId, string filter, 
            int limit, string sort) => Task.Run(async () => await _apiService.GroupCard.GetAllGroupAnimalsBreeding(entityId, filter, limit, sort));
        
        public Task<WebResult<ReportResponseModel>> GetAllGroupAnimalsFinishing(int entityId, string filter,
            int limit, string sort) => Task.Run(async () => await _apiService.GroupCard.GetAllGroupAnimalsFinishing(entityId, filter, limit, sort));

        /// <summary>
        /// filterHealthAndDim defaults to false and is passed through with the optional series and
        /// events strings.
        /// </summary>
        public virtual Task<WebResult<GroupGraphResultModel>> GetGroupGraphDataBreeding(int cowId, int graphId, string series = null, string events = null, bool filterHealthAndDim = false) => Task.Run(async () => await _apiService.GroupCard.GetGroupGraphDataBreeding(cowId, graphId, series, events, filterHealthAndDim));

        public virtual Task<WebResult<GroupGraphResultModel>> GetGroupGraphDataFinishing(int cowId, int graphId, string series = null, string events = null, bool filterHealthAndDim = false) => Task.Run(async () => await _apiService.GroupCard.GetGroupGraphDataFinishing(cowId, graphId, series, events, filterHealthAndDim));

        #endregion

        #region IGroupCardApiService Implementation

        /// <summary>
        /// Basic group info by entity id, read from the server.
        /// </summary>
        public virtual Task<WebResult<GroupInfoModel>> GetGroupInfo(int entityId) => Task.Run(async () => await _apiService.GroupCard.GetGroupInfo(entityId));

        /// <summary>
        /// withAvg is forwarded to the server, which decides what averages to include.
        /// </summary>
        public virtual Task<WebResult<GroupCardBreedingModel>> GetGroupDetailsBreeding(int groupId, bool withAvg) => Task.Run(async () => await _apiService.GroupCard.GetGroupDetailsBreeding(groupId, withAvg));

        public virtual Task<WebResult<GroupCardFinsihginModel>> GetGroupDetailsFinishing(int groupId) => Task.Run(async () => await _apiService.GroupCard.GetGroupDetailsFinishing(groupId));

        /// <summary>
        /// Breeding and finishing group metadata use separate endpoints and result types.
        /// </summary>
        public virtual Task<WebResult<GroupsBreedingMetaDataModel>> GetGroupBreedingMetaData() => Task.Run(async () => await _apiService.GroupCard.GetGroupBreedingMetaData());

        public virtual Task<WebResult<GroupsFinisingMetaDataModel>> GetGroupFinishingMetaData() => Task.Run(async () => await _apiService.GroupCard.GetGroupFinishingMetaData());

        #endregion

        #region IGroupRoutineApiService Implemetation

        /// <summary>
        /// Routine notes are read from the server each time; breeding and finishing lists are
        /// separate calls.
        /// </summary>
        public virtual Task<WebResult<GroupRoutineNoteResultModel>> GetNotesList() => Task.Run(async () => await _apiService.GroupRoutine.GetNotesList());

        public virtual Task<WebResult<GroupRoutineNoteResultModel>> GetNotesListFinishing() => Task.Run(async () => await _apiService.GroupRoutine.GetNotesListFinishing());

        /// <summary>
        /// Metadata for the routine note forms, one call for each herd mode.
        /// </summary>
        public virtual Task<WebResult<GroupRoutineNoteMetadata>> GetGroupRoutineNoteMetaData() => Task.Run(async () => await _apiService.GroupRoutine.GetGroupRoutineNoteMetaData());

        public virtual Task<WebResult<GroupRoutineNoteMetadata>> GetGroupRoutineNoteMetaDataFinishing() => Task.Run(async () => await _apiService.GroupRoutine.GetGroupRoutineNoteMetaDataFinishing());

        /// <summary>
        /// Save, create and remove for routine notes each come in breeding and finishing pairs that
        /// differ only in the endpoint.
        /// </summary>
        public Task<WebResult<GroupRoutineNoteModel>> SaveGroupRoutineNote(GroupRoutineNoteModel noteModel) => Task.Run(async () => await _apiService.GroupRoutine.SaveGroupRoutineNote(noteModel));

        public Task<WebResult<GroupRoutineNoteModel>> SaveGroupRoutineNoteFinishing(GroupRoutineNoteModel noteModel) => Task.Run(async () => await _apiService.GroupRoutine.SaveGroupRoutineNoteFinishing(noteModel));

        /// <summary>
        /// Removal is by note id and returns an empty result.
        /// </summary>
        public Task<WebResult<EmpyWebResult>> RemoveGroupRoutineNote(int noteId) => Task.Run(async () => await _apiService.GroupRoutine.RemoveGroupRoutineNote(noteId));

        public Task<WebResult<EmpyWebResult>> RemoveGroupRoutineNoteFinishing(int noteId) => Task.Run(async () => await _apiService.GroupRoutine.RemoveGroupRoutineNoteFinishing(noteId));

        public Task<WebResult<GroupRoutineNoteModel>> CreateGroupRoutineNote(GroupRoutineNoteModel noteModel) => Task.Run(async () => await _apiService.GroupRoutine.CreateGroupRoutineNote(noteModel));

        public Task<WebResult<GroupRoutineNoteModel>> CreateGroupRoutineNoteFinishing(GroupRoutineNoteModel noteModel) => Task.Run(async () => await _apiService.GroupRoutine.CreateGroupRoutineNoteFinishing(noteModel));

        /// <summary>
        /// Routine events exist here only for breeding; there is no finishing variant in this
        /// class.
        /// </summary>
        public virtual Task<WebResult<CollectionResult<GroupRoutineEvent>>> GetGroupRoutineEventsBreeding() => Task.Run(async () => await _apiService.GroupRoutine.GetGroupRoutineEventsBreeding());

        public virtual Task<WebResult<GroupRoutineEventsMetadata>> GetGroupRoutineEventsMetadataBreeding() => Task.Run(async () => await _apiService.GroupRoutine.GetGroupRoutineEventsMetadataBreeding());

        public virtual Task<WebResult<SingleErrorResultModel>> CreateGroupRoutineEventBreeding(ModifyGroupRoutineEvent routineEvent) => Task.Run(async () => await _apiService.GroupRoutine.CreateGroupRoutineEventBreeding(routineEvent));

        /// <summary>
        /// The routine event id goes separately from the modified event body.
        /// </summary>
        public virtual Task<WebResult<SingleErrorResultModel>> EditGroupRoutineEventBreeding(int groupRoutineEventId, ModifyGroupRoutineEvent routineEvent) => Task.Run(async () => await _apiService.GroupRoutine.EditGroupRoutineEventBreeding(groupRoutineEventId, routineEvent));

        /// <summary>
        /// Deletes by id; the result carries at most a single error.
        /// </summary>
        public virtual Task<WebResult<SingleErrorResultModel>> DeleteGroupRoutineEventBreeding(int groupRoutineEventId) => Task.Run(async () => await _apiService.GroupRoutine.DeleteGroupRoutineEventBreeding(groupRoutineEventId));

        #endregion

        #region ILedOperationApiService Implementation

        /// <summary>
        /// Turning a LED on or off sends its model straight to the server; no local state tracks
        /// LED status.
        /// </summary>
        public Task<WebResult<ErrorModelResult>> TurnOnLed(TurnOnLedModel turnOnLedModel) => Task.Run(async () => await _apiService.LedOperation.TurnOnLed(turnOnLedModel));

        public Task<WebResult<ErrorModelResult>> TurnOffLed(TurnOffLedModel turnOffLedModel) => Task.Run(async () => await _apiService.LedOperation.TurnOffLed(turnOffLedModel));

        /// <summary>
        /// Global LED operation status is set and read from the server with the same activation
        /// model.
        /// </summary>
        public virtual Task<WebResult<ErrorModelResult>> SetGlobalLedOperationStatus(LedOperationActivationModel model) => Task.Run(async () => await _apiService.LedOperation.SetGlobalLedOperationStatus(model));

        public virtual Task<WebResult<LedOperationActivationModel>> GetGlobalLedOperationStatus() => Task.Run(async () => await _apiService.LedOperation.GetGlobalLedOperationStatus());

        /// <summary>
        /// LED tasks are fetched fresh on each call.
        /// </summary>
        public virtual Task<WebResult<LedWorkingListResult>> GetLedTasks() => Task.Run(async () => await _apiService.LedOperation.GetLedTasks());

        /// <summary>
        /// The cached entry is stored without a cache type argument, unlike PremiumTrial, which
        /// uses CacheType.UserAccount.
        /// </summary>
        public virtual Task<WebResult<ReportListModel>> GetLedReportList() => Task.Run(async () =>
        {
            // Cache first: the stored LED report list is used only when it exists and succeeded
            // with data; otherwise the server is asked.
            var res = await CacheHelper.GetObject<WebResult<ReportListModel>>("LedReportList");
            // Example: a cached entry with an error or with no data fails SucessWithData, so the
            // server is asked and, if that answer succeeds with data, it overwrites the cached
            // entry.
            if (res == null || !res.SucessWithData)
            {
                // A server result is passed back even when it has an error or no data, so callers
                // see the failure rather than a stale or empty cached copy.
                res = await _apiService.LedOperation.GetLedReportList();

                // Only a result without error and with data is cached, so a failed or empty
                // response is never stored and the next call retries the server.
                if (!res.HasError && res.HasData)
                    await CacheHelper.InsertObject("LedReportList", res);
            }

            return res;
        });

        /// <summary>
        /// The lightning report is always read from the server, unlike the cached report list
        /// above.
        /// </summary>
        public virtual Task<WebResult<LedReportApiModel>> GetLedLightningReport() => Task.Run(async () => await _apiService.LedOperation.GetLedLightningReport());

        /// <summary>
        /// Create and edit send and return the whole LED working list model.
        /// </summary>
        public virtual Task<WebResult<LedWorkingListApiModel>> CreateNewLedTask(LedWorkingListApiModel workingList) => Task.Run(async () => await _apiService.LedOperation.CreateNewLedTask(workingList));

        public virtual Task<WebResult<LedWorkingListApiModel>> EditLedTask(LedWorkingListApiModel workingList) => Task.Run(async () => await _apiService.LedOperation.EditLedTask(workingList));

        /// <summary>
        /// The task id goes separately from the enabled-flag model.
        /// </summary>
        public virtual Task<WebResult<EmpyWebResult>> ToggleLedTaskEnabled(int ledTaskId, LedTaskEnabledModel model) => Task.Run(async () => await _apiService.LedOperation.ToggleLedTaskEnabled(ledTaskId, model));

        public virtual Task<WebResult<EmpyWebResult>> DeleteLedTask(int ledTaskId) => Task.Run(async () => await _apiService.LedOperation.DeleteLedTask(ledTaskId));

        #endregion

        #region IReportsAndListsApiService Implementation
        
        /// <summary>
        /// Sends the culled request model to the server to take an animal off the culled list.
        /// </summary>
        public virtual Task<WebResult<ErrorModelResult>> RemoveAnimalFromCulled(IsCulledRequests culledModel) => Task.Run(async () => await _apiService.ReportsAndLists.RemoveAnimalFromCulled(culledModel));

        /// <summary>
        /// Animal and culled lists take filter, limit and sort text in that order.
        /// </summary>
        public virtual Task<WebResult<ReportResponseModel>> GetAnimalsBreeding(string filter, int limit, string sortText) => Task.Run(async () => await _apiService.ReportsAndLists.GetAnimalsBreeding(filter, limit, sortText));
        public virtual Task<WebResult<ReportResponseModel>> GetAnimalsFinishing(string filter, int limit, string sortText) => Task.Run(async () => await _apiService.ReportsAndLists.GetAnimalsFinishing(filter, limit, sortText));

        public virtual Task<WebResult<ReportResponseModel>> GetCulledBreeding(string filter, int limit, string sortText) => Task.Run(async () => await _apiService.ReportsAndLists.GetCulledBreeding(filter, limit, sortText));
        public virtual Task<WebResult<ReportResponseModel>> GetCulledFinishing(string filter, int limit, string sortText) => Task.Run(async () => await _apiService.ReportsAndLists.GetCulledFinishing(filter, limit, sortText));

        /// <summary>
        /// Group lists take limit before filter, the reverse of the animal and culled lists, so
        /// positional callers must follow this order.
        /// </summary>
        public virtual Task<WebResult<ReportResponseModel>> GetGroupsBreeding(int limit, string filter, string sortText) => Task.Run(async () => await _apiService.ReportsAndLists.GetGroupsBreeding(limit, filter, sortText));
        
        public virtual Task<WebResult<ReportResponseModel>> GetGroupsFinishing(int limit, string filter, string sortText) => Task.Run(async () => await _apiService.ReportsAndLists.GetGroupsFinishing(limit, filter, sortText));
        
        /// <summary>
        /// Branch lists use filter, limit, sort order again; the branch groups variant adds the
        /// branch entity id first.
        /// </summary>
        public virtual Task<WebResult<ReportResponseModel>> GetBranchesFinishing(string filter, int limit, string sort) => Task.Run(async () => await _apiService.ReportsAndLists.GetBranchesFinishing(filter, limit, sort));

        public virtual Task<WebResult<ReportResponseModel>> GetBranchGroupsFinishing(int entityId, string filter, int limit, string sort) => Task.Run(async () => await _apiService.ReportsAndLists.GetBranchGroupsFinishing(entityId, filter, limit, sort));

        /// <summary>
        /// All six arguments reach the server unchanged; useDefaultFilter is passed along with the
        /// explicit column filter.
        /// </summary>
        public virtual Task<WebResult<ReportResponseModel>> GetReport(int reportId, string filterColumnName, string filter, bool useDefaultFilter, int limit, string sortText) => Task.Run(async () => await _apiService.ReportsAndLists.GetReport(reportId, filterColumnName, filter, useDefaultFilter, limit, sortText));
        
        /// <summary>
        /// The expected calving graph takes no arguments and is read from the server.
        /// </summary>
        public virtual Task<WebResult<ExpectedCalvingGraphResultModel>> GetExpectedCalvingGraph() => Task.Run(async () => await _apiService.ReportsAndLists.GetExpectedCalvingGraph());

        /// <summary>
        /// Generic report sort saving, awaited inside Task.Run like most calls here.
        /// </summary>
        public Task<WebResult<ReportSortSavingModel>> SaveReportSorting(ReportSortSavingModel model) => Task.Run(async () => await _apiService.ReportsAndLists.SaveReportSorting(model));

        /// <summary>
        /// These sort-saving calls pass the API task straight through without an extra await; the
        /// outcome for the caller is the same.
        /// </summary>
        public Task<WebResult<ReportSortSavingModel>> SaveReportSortingAnimalListBreeding(ReportSortSavingModel model) => Task.Run(() => _apiService.ReportsAndLists.SaveReportSortingAnimalListBreeding(model));

        /// <summary>
        /// Each list type has its own sort-saving endpoint; the model type is shared.
        /// </summary>
        public Task<WebResult<ReportSortSavingModel>> SaveReportSortingAnimalListFinishing(ReportSortSavingModel model) => Task.Run(() => _apiService.ReportsAndLists.SaveReportSortingAnimalListFinishing(model));

        public Task<WebResult<ReportSortSavingModel>> SaveReportSortingCulledListBreeding(ReportSortSavingModel model) => Task.Run(() => _apiService.ReportsAndLists.SaveReportSortingCulledListBreeding(model));

        public Task<WebResult<ReportSortSavingModel>> SaveReportSortingCulledListFinishing(ReportSortSavingModel model) => Task.Run(() => _apiService.ReportsAndLists.SaveReportSortingCulledListFinishing(model));

        public Task<WebResult<ReportSortSavingModel>> SaveReportSortingGroupListBreeding(ReportSortSavingModel model) => Task.Run(() => _apiService.ReportsAndLists.SaveReportSortingGroupListBreeding(model));

        public Task<WebResult<ReportSortSavingModel>> SaveReportSortingGroupListFinishing(ReportSortSavingModel model) => Task.Run(() => _apiService.ReportsAndLists.SaveReportSortingGroupListFinishing(model));

        public Task<WebResult<ReportSortSavingModel>> SaveReportSortingBranchListFinishing(ReportSortSavingModel model) => Task.Run(() => _apiService.ReportsAndLists.SaveReportSortingBranchListFinishing(model));

         
        /// <summary>
        /// The expected calving chart setup is saved through the reports service, not through
        /// SetSetup.
        /// </summary>
        public Task<WebResult<EmpyWebResult>> SaveExpectedCalvingChartSetup(ExpectedCalvingSetup model) => Task.Run(() => _apiService.ReportsAndLists.SaveExpectedCalvingChartSetup(model));

        #endregion

        #region ISetupApiService Implementation

        /// <summary>
        /// Login, EULA and configuration calls go straight to the setup API service.
        /// </summary>
        public virtual Task<WebResult<AuthorizedModel>> GetLoginAuthorized() => Task.Run(async () => await _apiService.Setup.GetLoginAuthorized());

        public virtual Task<WebResult<EulaModel>> GetEula() => Task.Run(async () => await _apiService.Setup.GetEula());
        /// <summary>
        /// Sends the EULA model back; the result carries no data.
        /// </summary>
        public virtual Task<WebResult<EmpyWebResult>> UpdateEula(EulaModel eulaModel) => Task.Run(async () => await _apiService.Setup.UpdateEula(eulaModel));

        public virtual Task<WebResult<LoginModel>> GetConfiguration() => Task.Run(async () => await _apiService.Setup.GetConfiguration());

        public virtual Task<WebResult<AboutModel>> GetAbout() => Task.Run(async () => await _apiService.Setup.GetAbout());

        /// <summary>
        /// The version string is forwarded unchanged to request a server software update.
        /// </summary>
        public virtual Task<WebResult<SoftwareBatchResponseModel>> RequestUpdateServerVersion(string version) => Task.Run(async () => await _apiService.Setup.RequestUpdateServerVersion(version));

        /// <summary>
        /// The upgrade check and the upgrade itself are separate calls; ServerUpgrade returns an
        /// untyped result.
        /// </summary>
        public virtual Task<WebResult<ServerUpgradeVersionModel>> ServerUpgradeCheck() => Task.Run(async () => await _apiService.Setup.ServerUpgradeCheck());

        public virtual Task<WebResult<object>> ServerUpgrade() => Task.Run(async () => await _apiService.Setup.ServerUpgrade());

        /// <summary>
        /// Third-party herd management and herd lists are read from the server.
        /// </summary>
        public virtual Task<WebResult<HerdManagementModel>> GetThirdPartyModel() => Task.Run(async () => await _apiService.Setup.GetThirdPartyModel());

        public virtual Task<WebResult<HerdsModel>> GetHerds() => Task.Run(async () => await _apiService.Setup.GetHerds());

        public virtual Task<WebResult<OutboxModel>> GetOutboxModel() => Task.Run(async () => await _apiService.Setup.GetOutboxModel());

        /// <summary>
        /// Reading the premium trial goes to the server; this method does not read the
        /// "PremiumTrial" cache entry.
        /// </summary>
        public virtual Task<WebResult<PremiumTrialStatusModel>> GetPremiumTrial() => Task.Run(async () => await _apiService.Setup.GetPremiumTrial());

        public virtual Task<WebResult<PremiumTrialStatusModel>> EditPremiumTrial(PremiumTrialStatusModel premiumTrial)
            => Task.Run(async () =>
            {
                // The premium trial edit always goes to the server; the cache is touched only
                // after the server accepts it.
                var res = await _apiService.Setup.EditPremiumTrial(premiumTrial);

                // Only a successful result with data replaces the cached "PremiumTrial" entry,
                // stored under the user account cache type; on failure the old cached value stays.
                if (!res.HasError && res.HasData)
                    await CacheHelper.InsertObject<WebResult<PremiumTrialStatusModel>>("PremiumTrial", res, CacheType.UserAccount);
                // The server result is returned whether or not it was cached.
                return res;
            });

        /// <summary>
        /// Network configuration is read from the server on each call.
        /// </summary>
        public virtual Task<WebResult<NetworkConfigurationModel>> GetNetworkConfiguration() => Task.Run(async () => await _apiService.Setup.GetNetworkConfiguration());

        #endregion

        #region IDataSringApiService Implementation
        /// <summary>
        /// Data sharing sign-in goes through the Setup sub-service of the API service.
        /// </summary>
        public virtual Task<WebResult<DataSharingSignInResponse>> SignInToDataSharing(DataSharingSignInRequest request) => Task.Run(async () => await _apiService.Setup.SignInToDataSharing(request));

        /// <summary>
        /// The status request is keyed only by the correlation id string passed in.
        /// </summary>
        public virtual Task<WebResult<DataSharingSignInStatusResponse>> GetSignInToDataSharingStatus(string correlationId) => Task.Run(async () => await _apiService.Setup.GetSignInToDataSharingStatus(correlationId));
        #endregion

        #region ISireApiService Implementation

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public virtual Task<WebResult<CollectionResult<SireModel>>> GetAllSireLists() => Task.Run(async () => await _localCache.GetAllSireLists());

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public virtual Task<WebResult<SireModel>> AddNewSire(SireModel addSire) => Task.Run(async () =>
        {
            // The server is called before the cache so the cache can be updated from the server's
            // result rather than from the local input.
            var res = await _apiService.Sire.AddNewSire(addSire);
            // The raw server result is handed to the cache whether it succeeded or not; any
            // success check has to happen inside the cache service.
            await _localCache.AddSire(res);
            // The caller gets the server result, not anything read back from the cache.
            return res;
        });

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public virtual Task<WebResult<SireModel>> EditSire(SireModel updatedSire) => Task.Run(async () =>
        {
            // As with adding, the cache is updated from the server's response, not from the edited
            // model that was sent.
            var res = await _apiService.Sire.EditSire(updatedSire);
            // The server result goes to the cache update unchecked, as with adding.
            await _localCache.UpDateSire(res);
            // Returned unchanged after the cache update finishes.
            return res;
        });

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public virtual Task<WebResult<ErrorTypeModelResult>> RemoveSire(int sireId) => Task.Run(async () =>
        {
            // The sire id is passed along with the result so the cache can find the entry to
            // remove even when the response carries no sire.
            var res = await _apiService.Sire.RemoveSire(sireId);
            // The cache receives the server result unchecked; removal from the cache depends on
            // how the cache service treats a failed result.
            await _localCache.RemoveSire(res, sireId);
            // Returned after the cache call, so a caller that awaits it sees the cache update
            // already done.
            return res;
        }); 

        #endregion

        #region ISortingApiService Implementation

        /// <summary>
        /// Passes the API task through without an extra await, as with the sort-saving calls.
        /// </summary>
        public virtual Task<WebResult<SortingReportResponseModel>> GetSortingReport(int shiftId, int limit) => Task.Run(() => _apiService.Sorting.GetSortingReport(shiftId, limit));

        /// <summary>
        /// Sorting gate metadata is read from the server.
        /// </summary>
        public virtual Task<WebResult<SortingGateMetaDataModel>> GetSortingGateMetaData() => Task.Run(async () => await _apiService.Sorting.GetSortingGateMetaData());

        /// <summary>
        /// Unlike its neighbours this call is not wrapped in Task.Run, so the API service starts on
        /// the caller's thread until its first await.
        /// </summary>
        public virtual Task<WebResult<SchedulerModel>> GetSortingGateSchedulerData(int relativeWeek) => _apiService.Sorting.GetSortingGateSchedulerData(relativeWeek); 

        /// <summary>
        /// The animal id here is a string, unlike the int ids used elsewhere in this class.
        /// </summary>
        public virtual Task<WebResult<EmpyWebResult>> SetQuickSortForAnimal(string animalId) => Task.Run(async () => await _apiService.Sorting.SetQuickSortForAnimal(animalId));

        /// <summary>
        /// Get, create, save and delete of sorting tasks each map to one API call.
        /// </summary>
        public virtual Task<WebResult<SortingTaskModel>> GetSortingTask(int taskId) => Task.Run(async () => await _apiService.Sorting.GetSortingTask(taskId));

        public virtual Task<WebResult<EmpyWebResult>> CreateSortingTask(SortingTaskModel task) => Task.Run(async () => await _apiService.Sorting.CreateSortingTask(task));

        public virtual Task<WebResult<EmpyWebResult>> SaveSortingTask(SortingTaskModel task) => Task.Run(() => _apiService.Sorting.SaveSortingTask(task));

        public virtual Task<WebResult<EmpyWebResult>> DeleteSortingTask(int taskId) => Task.Run(async () => await _apiService.Sorting.DeleteSortingTask(taskId));

        /// <summary>
        /// The list of string ids goes to the server as given; what an empty list returns is up to
        /// the API service.
        /// </summary>
        public Task<WebResult<SortingTasksModel>> GetSortingTasks(List<string> ids) => Task.Run(async () => await _apiService.Sorting.GetSortingTasks(ids));

        /// <summary>
        /// Shift history comes from the server with no parameters.
        /// </summary>
        public virtual Task<WebResult<ShiftsHistoryModel>> GetShiftsHistory() => Task.Run(async () => await _apiService.Sorting.GetShiftsHistory());

        #endregion

        #region IWorkingListApiService Implementation

        /// <summary>
        /// Working lists are read and changed only on the server; nothing here caches them.
        /// </summary>
        public virtual Task<WebResult<List<WorkingListApiModel>>> GetWorkingLists() => Task.Run(async () => await _apiService.WorkingList.GetWorkingLists());

        public virtual Task<WebResult<WorkingListApiModel>> CreateNewWorkingList(WorkingListApiModel workingList) => Task.Run(async () => await _apiService.WorkingList.CreateNewWorkingList(workingList));

        public virtual Task<WebResult<WorkingListApiModel>> EditWorkingList(WorkingListApiModel workingList) => Task.Run(async () => await _apiService.WorkingList.EditWorkingList(workingList));

        /// <summary>
        /// Deletes by id and returns an empty result.
        /// </summary>
        public virtual Task<WebResult<EmpyWebResult>> DeleteWorkingList(int workingListId) => Task.Run(async () => await _apiService.WorkingList.DeleteWorkingList(workingListId));

        public virtual Task<WebResult<List<WorkingListReportApiModel>>> GetWorkingListReports() => Task.Run(async () => await _apiService.WorkingList.GetWorkingListReports());

        /// <summary>
        /// Results for one working list id, fetched fresh on each call.
        /// </summary>
        public virtual Task<WebResult<WorkingListResultsApiModel>> GetWorkingListResults(int workingListId) => Task.Run(async () => await _apiService.WorkingList.GetWorkingListResults(workingListId));

        #endregion
    }
}
