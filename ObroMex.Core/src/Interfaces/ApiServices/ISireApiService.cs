/*
 * Declares the sire calls. Listing, adding and editing all use /bulls, with add and edit sending a
 * SireModel and receiving one back, while removal targets /bulls/{0} by integer id and returns an
 * ErrorTypeModelResult.
 */
using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;

namespace ObroMex.Core.Interfaces.ApiServices
{
    public interface ISireApiService
    {
        [ApiUrl("/bulls")]
        Task<WebResult<CollectionResult<SireModel>>> GetAllSireLists();

        [ApiUrl("/bulls")]
        Task<WebResult<SireModel>> AddNewSire(SireModel addSire);

        [ApiUrl("/bulls")]
        Task<WebResult<SireModel>> EditSire(SireModel updatedSire);

        [ApiUrl("/bulls/{0}")]
        Task<WebResult<ErrorTypeModelResult>> RemoveSire(int sireId);
    }
}
