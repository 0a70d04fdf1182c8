using ObroMex.Core.Models;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.Services
{
    //Created under Services to give the option of replacing dataservice at IOC (in case the app will have library that points real servers,if we will create another one that have a mock datasource)
    public class MockDataService : DataService
    {
        #region CTOR

        public MockDataService()
        {
        }

        #endregion
    }
}
