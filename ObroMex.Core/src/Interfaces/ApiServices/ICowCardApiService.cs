/*
 * Declares the asynchronous calls behind an animal card: events, details, timelines, metadata
 * lists and graphs. Each method carries an ApiUrl route template with positional {0} and {1}
 * slots, and each returns a Task wrapping a WebResult of its response model. Most operations come
 * in pairs, one on /animals routes and one on /finishing/animals routes, so the caller picks the
 * method that matches the animal's kind. Many methods share one template, so the route alone does
 * not tell operations apart; the signature and result type do.
 */
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Details;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Requests;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Timeline;

namespace ObroMex.Core.Interfaces.ApiServices {
    public interface ICowCardApiService {
        /// <summary>
        /// Shares /animals/{0}/events with GetAvailableEvents, CreateEvent and GetEventMetaData;
        /// only the parameters and result types differ.
        /// </summary>
        [ApiUrl("/animals/{0}/events")]
        Task<WebResult<CowEventsResult>> GetCowEvents(int cowId);

        /// <summary>
        /// The details route also serves GetAnimalInfo, GetAnimalDetails, GetAnimalDetailsMetaData
        /// and both edit methods for breeding animals.
        /// </summary>
        [ApiUrl("/animals/{0}/details")]
        Task<WebResult<TimelineBreedingResult>> GetAnimalTimelineBreeding(int animalId);

        [ApiUrl("/finishing/animals/{0}/details")]
        Task<WebResult<TimelineFinishResult>> GetAnimalTimelineFinishing(int animalId);


        [ApiUrl("/animals/{0}/events")]
        Task<WebResult<CollectionResult<AvailableEventsModel>>> GetAvailableEvents(int cowId);

        [ApiUrl("/animals/{0}/events")]
        Task<WebResult<CreateCowEventResult>> CreateEvent(BaseEventModel cowEvent);

        [ApiUrl("/animals/{0}/events/{1}")]
        Task<WebResult<CreateCowEventResult>> EditEvent(int cowId, int eventId, BaseEventModel cowEvent);

        [ApiUrl("/animals/{0}/events/{1}")]
        Task<WebResult<EmpyWebResult>> RemoveEvent(int cowId, int eventId);

        /// <summary>
        /// Takes the event model alone, unlike EditEvent and RemoveEvent, which pass the animal and
        /// event ids explicitly for the same two-slot template.
        /// </summary>
        [ApiUrl("/animals/{0}/events/{1}")]
        Task<WebResult<BaseEventModel>> StopEvent(BaseEventModel cowEvent);

        /// <summary>
        /// The generic T lets the caller choose the response model for a given eventType string.
        /// </summary>
        [ApiUrl("/animals/{0}/events")]
        Task<WebResult<T>> GetEventMetaData<T>(int cowId, string eventType);

        [ApiUrl("/animals/{0}/details")]
        Task<WebResult<AnimalInfoModel>> GetAnimalInfo(int entityId);

        [ApiUrl("/finishing/animals/{0}/details")]
        Task<WebResult<AnimalInfoModel>> GetFinishingAnimalInfo(int entityId);

        [ApiUrl("/animals/{0}/details")]
        Task<WebResult<AnimalDetailsResult>> GetAnimalDetails(int cowId);

        [ApiUrl("/finishing/animals/{0}/details")]
        Task<WebResult<AnimalDetailsResult>> GetFinishingAnimalDetails(int cowId);

        [ApiUrl("/animals/{0}/details")]
        Task<WebResult<AnimalInfoMetaDataModel>> GetAnimalDetailsMetaData(int cowId);

        [ApiUrl("/finishing/animals/{0}/details")]
        Task<WebResult<AnimalInfoMetaDataModel>> GetFinishingAnimalDetailsMetaData(int cowId);


        /// <summary>
        /// Sends and receives the same model type, whereas EditAnimalDetails sends a request model
        /// and gets AnimalDetailsResult back.
        /// </summary>
        [ApiUrl("/animals/{0}/details")]
        Task<WebResult<CowDetailsModel>> EditCowDetails(int cowId, CowDetailsModel cowDetails);

        [ApiUrl("/animals/{0}/details")]
        Task<WebResult<AnimalDetailsResult>> EditAnimalDetails(int animalId, AnimalDetailsRequest details);

        [ApiUrl("/finishing/animals/{0}/details")]
        Task<WebResult<AnimalDetailsResult>> EditFinishingAnimalDetails(int animalId, AnimalDetailsRequest details);

        [ApiUrl("/animals")]
        Task<WebResult<CowsMetadata>> GetCowMetaData();

        [ApiUrl("/animals")]
        Task<WebResult<MalesMetadata>> GetMalesMetaData();

        [ApiUrl("/finishing/animals")]
        Task<WebResult<AnimalsMetadata>> GetFinishingCowMetaData();

        /// <summary>
        /// Both finishing metadata calls share one route and return AnimalsMetadata, so only the
        /// method name separates them.
        /// </summary>
        [ApiUrl("/finishing/animals")]
        Task<WebResult<AnimalsMetadata>> GetFinishingMalesMetaData();


        //GRAPH
        [ApiUrl("/v2/cows/{0}/graphs/{1}")]
        Task<WebResult<CowGraphResultModel>> GetCowGraphDataBreeding(int cowId, int graphId, string series = null,
            string events = null, string days = null);

        /// <summary>
        /// series, events and days default to null; the breeding counterpart uses a /v2/cows route
        /// rather than /animals.
        /// </summary>
        [ApiUrl("/finishing/animals/{0}/graphs/{1}")]
        Task<WebResult<CowGraphResultModel>> GetCowGraphDataFinishing(int cowId, int graphId, string series = null,
            string events = null, string days = null);
    }
}
