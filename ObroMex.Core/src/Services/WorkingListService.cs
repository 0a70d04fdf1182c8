/*
 * Fetches the working-list reports from the data service and caches them as metadata, wrapping
 * each API report in a WorkingListReportModel.
 */
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.ApiModels;
using MvvmCross;
using System;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Models;

namespace ObroMex.Core.Services
{
    public class WorkingListService : IWorkingListService
    {
        #region Private fields
        private WorkingListMetaDataModel _workingListMetaData;
        #endregion

        #region Interface methods

        public async Task<WorkingListMetaDataModel> GetMetaData()
        {
            // Only a successful result with data is cached. After an error or null data this
            // returns null, and the next call queries again. Once cached, later calls return the
            // same instance without refreshing.
            if (_workingListMetaData == null)
            {
                var workingListResults = await Mvx.IoCProvider.Resolve<IDataService>().GetWorkingListReports();
                if (!workingListResults.HasError && workingListResults.Data != null)
                {
                    _workingListMetaData = new WorkingListMetaDataModel
                    {
                        Reports = workingListResults.Data
                            .Select(apiReport => new WorkingListReportModel(apiReport)).ToList()
                    };
                }
            }

            return _workingListMetaData;
        }
        
        #endregion
    }
}
