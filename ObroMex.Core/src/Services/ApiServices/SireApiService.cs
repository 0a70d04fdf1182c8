/*
 * Sends sire list, add, edit and remove requests. Each method looks up its endpoint URL by passing
 * its own interface member name to an AttributeDettacher built over the login service's base URL,
 * then delegates to the shared HTTP service, which returns a WebResult. Add and edit read the
 * saved model from the response's "result" path.
 */
using ObroMex.Core.Attributes;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using System.Threading.Tasks;

namespace ObroMex.Core.Services.ApiServices
{
    public class SireApiService : ISireApiService
    {
        AttributeDettacher<ISireApiService> _dettacher;

        public SireApiService()
        {
            // The base URL is passed as a delegate instead of a captured string, so the dettacher
            // reads it from the login service whenever it invokes the delegate.
            this._dettacher = AttributeDettacher<ISireApiService>.Of(() => ApiHelper.LoginServiceInstance.BaseUrl);
        }

        #region ISireApiService implementation

        public Task<WebResult<CollectionResult<SireModel>>> GetAllSireLists()
        {
            var url = _dettacher.GetUrl(nameof(ISireApiService.GetAllSireLists));

            return ApiHelper.HttpServiceInstance.GetAsync<CollectionResult<SireModel>>(url, null, null);
        }
        public Task<WebResult<SireModel>> AddNewSire(SireModel addSire)
        {
            var url = _dettacher.GetUrl(nameof(ISireApiService.AddNewSire));

            return ApiHelper.HttpServiceInstance.PostAsync<SireModel, SireModel>(url, addSire, "result");
        }

        public Task<WebResult<SireModel>> EditSire(SireModel updatedSire)
        {
            var url = _dettacher.GetUrl(nameof(ISireApiService.EditSire));

            return ApiHelper.HttpServiceInstance.PutAsync<SireModel, SireModel>(url, updatedSire, "result");
        }

        public Task<WebResult<ErrorTypeModelResult>> RemoveSire(int sireId)
        {
            // The endpoint template holds a placeholder that string.Format fills with sireId
            // before the DELETE is sent.
            var url = string.Format(_dettacher.GetUrl(nameof(ISireApiService.RemoveSire)), sireId);

            return ApiHelper.HttpServiceInstance.DeleteAsync<ErrorTypeModelResult>(url, "result");
        }
        #endregion
    }
}
