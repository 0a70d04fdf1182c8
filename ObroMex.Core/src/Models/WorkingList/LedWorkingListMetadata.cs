/*
 * Loads the reference data an LED working-list editor needs: the LED report list, plus search
 * entities split into groups and cows. InitMetadata stores the services first, then starts both
 * loads at once and awaits them together. Until it finishes, all three lists are null. A response
 * without data leaves its lists null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Led;
using ObroMex.Core.Models.Search;

namespace ObroMex.Core.Models.WorkingList
{
    public class LedWorkingListMetadata
    {
        private IAppServices _appServices;

        public List<ReportModel> Reports { get; private set; }
        public List<SearchEntity> Groups { get; private set; }
        public List<SearchEntity> Animals { get; private set; }
        
        public async Task InitMetadata(IAppServices appServices)
        {
            // Must be assigned before the two loads start, because both read _appServices.
            _appServices = appServices;

            var r = InitReports();
            var c = InitCollections();
            await Task.WhenAll(r, c);
        }
        
        private async Task InitReports()
        {
            var response = await _appServices.DataService.GetLedReportList();
            if (response.SucessWithData)
                Reports = response.Data.Reports;
        }
        
        private async Task InitCollections()
        {
            var response = await _appServices.DataService.GetSearchEntities();
            if (response.SucessWithData)
            {
                // A null Data or Result leaves Groups null rather than an empty list.
                Groups = response.Data?.Result?.Where(e => e.EntityType == EntityTypes.Group).Select(e => e).ToList();
                // Only entities of type Cow go into Animals; entities of any other type appear in
                // neither list.
                Animals = response.Data?.Result?.Where(e => e.EntityType == EntityTypes.Cow).Select(e => e).ToList();
            }
        }
        
    }
}
