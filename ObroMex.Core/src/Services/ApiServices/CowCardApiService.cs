/*
 * Wraps the animal-card endpoints: event lists, timelines, creating, editing, stopping and
 * removing events, animal info and details, metadata and graph data. Every method follows the same
 * path. It looks up the URL template under its own method name, fills in ids where the template
 * needs them, and optionally adds a projection or other query values. It then returns the shared
 * HTTP service's task without awaiting it. Many calls come in breeding and finishing pairs that
 * send identical parameters and differ only in template key and sometimes result type, so each
 * member of a pair can point at a different endpoint.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Details;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Requests;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Timeline;

namespace ObroMex.Core.Services.ApiServices
{
    public class CowCardApiService : ICowCardApiService
    {
        private AttributeDettacher<ICowCardApiService> _dettacher;

        public CowCardApiService()
        {
            // The base URL is handed over as a delegate, so it is not read at construction.
            _dettacher = AttributeDettacher<ICowCardApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
        }

        public Task<WebResult<CowEventsResult>> GetCowEvents(int cowId)
        {
            // This is the only call in this class that sets a sort value. Like a few others here,
            // it passes no response path argument, while most calls pass "result".
            var url = string.Format(_dettacher.GetUrl(nameof(GetCowEvents)), cowId);
            var queryParams = new Dictionary<string, string>()
            {
                { "sort", "-startDateTime" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<CowEventsResult>(url, queryParams);
        }

        public Task<WebResult<TimelineBreedingResult>> GetAnimalTimelineBreeding(int animalId)
        {
            // The breeding and finishing timelines send the same eventsTimeline projection and
            // differ only in template key and result type.
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "eventsTimeline" }
            };
            var url = string.Format(_dettacher.GetUrl(nameof(GetAnimalTimelineBreeding)), animalId);
            return ApiHelper.HttpServiceInstance.GetAsync<TimelineBreedingResult>(url, queryParams, "result");
        }

        public Task<WebResult<TimelineFinishResult>> GetAnimalTimelineFinishing(int animalId)
        {
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "eventsTimeline" }
            };
            var url = string.Format(_dettacher.GetUrl(nameof(GetAnimalTimelineFinishing)), animalId);
            return ApiHelper.HttpServiceInstance.GetAsync<TimelineFinishResult>(url, queryParams, "result");
        }

        public Task<WebResult<CollectionResult<AvailableEventsModel>>> GetAvailableEvents(int cowId)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetAvailableEvents)), cowId);
            var queryParams = new Dictionary<string, string>
            {
                { "projection", "availableEvents" }
            };
            // Unlike most GET requests in this class, this one passes no response path argument,
            // and the collection wrapper type is requested directly.
            return ApiHelper.HttpServiceInstance.GetAsync<CollectionResult<AvailableEventsModel>>(url, queryParams);
        }

        public Task<WebResult<CreateCowEventResult>> CreateEvent(BaseEventModel cowEvent)
        {
            // The animal id is read from the event model, so cowEvent must not be null. Because
            // the method is not async, a null model throws NullReferenceException directly from
            // this call, before any request or task exists.
            var url = string.Format(_dettacher.GetUrl(nameof(CreateEvent)), cowEvent.AnimalId);
            return ApiHelper.HttpServiceInstance.PostAsync<BaseEventModel, CreateCowEventResult>(url, cowEvent, "result");
        }

        public Task<WebResult<CreateCowEventResult>> EditEvent(int cowId, int eventId, BaseEventModel cowEvent)
        {
            // Both ids arrive as separate arguments and fill placeholders {0} and {1}, while the
            // edited event travels in the PUT body.
            var url = string.Format(_dettacher.GetUrl(nameof(EditEvent)), cowId, eventId);
            return ApiHelper.HttpServiceInstance.PutAsync<BaseEventModel, CreateCowEventResult>(url, cowEvent, "result");
        }

        public Task<WebResult<EmpyWebResult>> RemoveEvent(int cowId, int eventId)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(RemoveEvent)), cowId, eventId);
            // The DELETE request sends only the URL, so both ids must be present in the template.
            return ApiHelper.HttpServiceInstance.DeleteAsync<EmpyWebResult>(url);
        }

        public Task<WebResult<BaseEventModel>> StopEvent(BaseEventModel cowEvent)
        {
            // Unlike EditEvent, both ids come from the model itself, so a null model throws before
            // the request is made. The updated event is read back as a BaseEventModel without a
            // response path argument.
            var url = string.Format(_dettacher.GetUrl(nameof(StopEvent)), cowEvent.AnimalId, cowEvent.EventId);
            return ApiHelper.HttpServiceInstance.PutAsync<BaseEventModel, BaseEventModel>(url, cowEvent);
        }

        public Task<WebResult<T>> GetEventMetaData<T>(int cowId, string eventType)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetEventMetaData)), cowId, cowId);
            // The event type is sent as a query value alongside the metadata projection, and T
            // lets the caller pick the model the response is read as.
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "metadata" },
                { "type", eventType }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<T>(url, queryParams, "result");
        }

        public Task<WebResult<AnimalInfoModel>> GetAnimalInfo(int entityId)
        {
            // Regular and finishing info requests send the same animalInfo projection and both
            // return AnimalInfoModel. Only the template key differs.
            var url = string.Format(_dettacher.GetUrl(nameof(GetAnimalInfo)), entityId);
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "animalInfo" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<AnimalInfoModel>(url, queryParams, "result");
        }

        public Task<WebResult<AnimalInfoModel>> GetFinishingAnimalInfo(int entityId)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetFinishingAnimalInfo)), entityId);
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "animalInfo" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<AnimalInfoModel>(url, queryParams, "result");
        }

        public Task<WebResult<AnimalDetailsResult>> GetAnimalDetails(int cowId)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetAnimalDetails)), cowId);
            // Detail reads send no query parameters and pass null for them. The metadata variants
            // below add the animalInfoMetaData projection instead.
            return ApiHelper.HttpServiceInstance.GetAsync<AnimalDetailsResult>(url, null, "result");
        }

        public Task<WebResult<AnimalDetailsResult>> GetFinishingAnimalDetails(int cowId)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetFinishingAnimalDetails)), cowId);
            return ApiHelper.HttpServiceInstance.GetAsync<AnimalDetailsResult>(url, null, "result");
        }

        public Task<WebResult<AnimalInfoMetaDataModel>> GetAnimalDetailsMetaData(int cowId)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetAnimalDetailsMetaData)), cowId);
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "animalInfoMetaData" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<AnimalInfoMetaDataModel>(url, queryParams, "result");
        }

        public Task<WebResult<AnimalInfoMetaDataModel>> GetFinishingAnimalDetailsMetaData(int cowId)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetFinishingAnimalDetailsMetaData)), cowId);
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "animalInfoMetaData" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<AnimalInfoMetaDataModel>(url, queryParams, "result");
        }

        public Task<WebResult<CowDetailsModel>> EditCowDetails(int cowId, CowDetailsModel cowDetails)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(EditCowDetails)), cowId);
            // Request and response share CowDetailsModel, so the edited record comes back in the
            // same shape that was sent.
            return ApiHelper.HttpServiceInstance.PutAsync<CowDetailsModel, CowDetailsModel>(url, cowDetails, "result");
        }

        public Task<WebResult<AnimalDetailsResult>> EditAnimalDetails(int animalId, AnimalDetailsRequest details)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(EditAnimalDetails)), animalId);
            // No response path argument is passed here, unlike EditCowDetails and the detail GET
            // requests that return the same AnimalDetailsResult type.
            return ApiHelper.HttpServiceInstance.PutAsync<AnimalDetailsRequest, AnimalDetailsResult>(url, details);
        }

        public Task<WebResult<AnimalDetailsResult>> EditFinishingAnimalDetails(int animalId, AnimalDetailsRequest details)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(EditFinishingAnimalDetails)), animalId);
            return ApiHelper.HttpServiceInstance.PutAsync<AnimalDetailsRequest, AnimalDetailsResult>(url, details);
        }

        public Task<WebResult<CowsMetadata>> GetCowMetaData()
        {
            // Metadata calls take no id, so the template is used as it is without string.Format,
            // and any braces in it are left untouched.
            var url = _dettacher.GetUrl(nameof(GetCowMetaData));
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "cowsMetaData" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<CowsMetadata>(url, queryParams, "result");
        }

        public Task<WebResult<MalesMetadata>> GetMalesMetaData()
        {
            var url = _dettacher.GetUrl(nameof(GetMalesMetaData));
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "malesMetaData" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<MalesMetadata>(url, queryParams, "result");
        }

        public Task<WebResult<AnimalsMetadata>> GetFinishingCowMetaData()
        {
            // Finishing metadata reuses the cowsMetaData and malesMetaData projections, but reads
            // both responses into AnimalsMetadata instead of the separate cow and male types.
            var url = _dettacher.GetUrl(nameof(GetFinishingCowMetaData));
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "cowsMetaData" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<AnimalsMetadata>(url, queryParams, "result");
        }

        public Task<WebResult<AnimalsMetadata>> GetFinishingMalesMetaData()
        {
            var url = _dettacher.GetUrl(nameof(GetFinishingMalesMetaData));
            var queryParams = new Dictionary<string, string>()
            {
                { "projection", "malesMetaData" }
            };
            return ApiHelper.HttpServiceInstance.GetAsync<AnimalsMetadata>(url, queryParams, "result");
        }

        public Task<WebResult<CowGraphResultModel>> GetCowGraphDataBreeding(int cowId, int graphId, string series = null, string events = null, string days = null)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetCowGraphDataBreeding)), cowId, graphId);
            // The optional series, events and days strings become query parameters through the
            // shared helper, so the breeding and finishing graph calls build identical queries.
            // Unlike the branch graph call, no resolution value is set here.
            var queryParams = ApiHelper.GetGraphDataQueryParameters(series, events, days);
            return ApiHelper.HttpServiceInstance.GetAsync<CowGraphResultModel>(url, queryParams, "result");
        }

        public Task<WebResult<CowGraphResultModel>> GetCowGraphDataFinishing(int cowId, int graphId, string series = null, string events = null, string days = null)
        {
            var url = string.Format(_dettacher.GetUrl(nameof(GetCowGraphDataFinishing)), cowId, graphId);
            var queryParams = ApiHelper.GetGraphDataQueryParameters(series, events, days);
            return ApiHelper.HttpServiceInstance.GetAsync<CowGraphResultModel>(url, queryParams, "result");
        }
    }
}
