/*
 * A local cache of server data that raises change events. StartListening and StopListening bracket
 * its listening. Getters return search entities, graph setups, sires, KPIs, maintenance calls and
 * reports. Update methods take the server's WebResult, so the cache can follow a change the server
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.KPI;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Dashboard;
using ObroMex.Core.Models.Outbox;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;

namespace ObroMex.Core.Interfaces
{
    public interface ILocalCacheService
    {
        /// <summary>
        /// EntityNameChanged passes a string. The other events carry no data, so handlers must read
        /// the cache again to see what changed.
        /// </summary>
        event Action<string> EntityNameChanged;

        event Action ReportsChanged;

        event Action SearchEntitiesChanged;

        event Action SireListChanged;

        event Action PremiumTrialChanged;

        event Action LedOperationActivationChanged;

        event Action FavoriteKpiChanged;

        event Action DashboardKpiChanged;

        Task StartListening();

        void StopListening();

        Task SetOutboxModel(OutboxModel syncModel);

        /// <summary>
        /// An untyped slot that any caller may read or write, so the callers that share it must
        /// agree on the type stored.
        /// </summary>
        object GetTempObject { get; set; }

        Task<WebResult<CollectionResult<SearchEntity>>> GetSearchEntities();

        Task<WebResult<CollectionResult<SearchEntity>>> GetServerSearchEntities();

        Task<WebResult<T>> GetSetup<T>(GraphType graphType) where T : BaseSetupModel;

        Task<WebResult<CollectionResult<SireModel>>> GetAllSireLists();

        Task<WebResult<List<KpiModel>>> GetAllServerKpis();

        Task<WebResult<List<AlertModel>>> GetMaintenanceCall();

        Task<WebResult<List<ReportHeaderModel>>> GetAllReports();

        Task SetEntityName(int entityId, string entityName, bool refreshAll = true);

        Task UpDateSire(WebResult<SireModel> res);

        Task AddSire(WebResult<SireModel> res);

        /// <summary>
        /// Unlike AddSire and UpDateSire, this receives an error-type result, so the id of the sire
        /// to remove is passed separately.
        /// </summary>
        Task RemoveSire(WebResult<ErrorTypeModelResult> res, int sireId);

        /// <summary>
        /// Takes the update response along with the report id and the new favorite flag.
        /// </summary>
        Task SetReportIsFavorite(WebResult<UpdateResponse> res, int reportId, bool isFavorite);
    }
}
