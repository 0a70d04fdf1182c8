/*
 * Keeps a local cache of server data (search entities, sire lists, alerts, reports, KPIs, graph
 * setups and more) and keeps it fresh by polling the server's outbox model. StartListening loads
 * the search list, then starts a timer whose ticks run GetSyncModel in the background.
 * GetSyncModel compares each poll value in the fetched outbox with the copy cached under "Outbox",
 * and HandleOutboxChanges refetches only the categories whose values differ, in parallel. Each
 * fetch stores its result in CacheHelper and, if it succeeded, raises the matching change event. A
 * poll value is nulled when its fetch fails, so the saved outbox makes that category be fetched
 * again on a later tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Dashboard;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.KPI;
using ObroMex.Core.Models.Outbox;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.Models.System.Login;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Chart.Setup.Branch;
using ObroMex.Core.Models.Chart.Setup.Cow;
using ObroMex.Core.Models.Chart.Setup.Group;
using MvvmCross;

namespace ObroMex.Core.Services
{
    using System.Net;

    using ObroMex.Core.Infra;
    using ObroMex.Core.Infra.ExtensionMethods;
    using ObroMex.Core.Models.Chart.Enums;

    public class LocalCacheService : ILocalCacheService
    {
        #region Fileds

        /// <summary>
        /// Backing delegates for the public events below. HandleOutboxChanges passes them to
        /// HandleRequestOutbox as success callbacks, so subscribers are called on thread-pool
        /// threads, inside the Task.Run blocks that do the fetching.
        /// </summary>
        private event Action<string> _entityNameChanged;
        private event Action _reportsChanged;
        private event Action _searchEntitiesChanged;
        private event Action _sireListChanged;
        private event Action _premiumTrialChanged;
        private event Action _ledOperationActivationChanged;
        private event Action _favoriteKpiChanged;
        private event Action _dashboardKpiChanged;

        /// <summary>
        /// These three services are resolved when the instance is built, so their IoC registrations
        /// must exist before this class is constructed.
        /// </summary>
        private readonly IApiService _apiService = Mvx.IoCProvider.Resolve<IApiService>();
        private readonly ILoginService _loginService = AppServices.GetIocDependcy<ILoginService>();
        private readonly ILogService _logService = AppServices.GetIocDependcy<ILogService>();
        /// <summary>
        /// Created anew by each StartListening call and disposed by StopListening or by the next
        /// StartListening.
        /// </summary>
        private CustomTimer _customTimer;
        #endregion

        #region Events

        /// <summary>
        /// Raised by SetEntityName with the new name. This happens first, before the cached search
        /// list is updated, and whatever the value of refreshAll.
        /// </summary>
        public event Action<string> EntityNameChanged
        {
            add
            {
                _entityNameChanged += value;
            }
            remove
            {
                _entityNameChanged -= value;
            }
        }

        /// <summary>
        /// Raised after a ReportsBrowse change has reloaded the report headers without an error, or
        /// with a 404.
        /// </summary>
        public event Action ReportsChanged
        {
            add
            {
                _reportsChanged += value;
            }
            remove
            {
                _reportsChanged -= value;
            }
        }

        /// <summary>
        /// Raised after a Search or RfIdTags change has reloaded the search entities. Both keys
        /// share this one event and this one fetch.
        /// </summary>
        public event Action SearchEntitiesChanged
        {
            add
            {
                _searchEntitiesChanged += value;
            }
            remove
            {
                _searchEntitiesChanged -= value;
            }
        }

        /// <summary>
        /// Raised after a SireList change has reloaded all sire lists into the "AllSireLists" cache
        /// entry.
        /// </summary>
        public event Action SireListChanged
        {
            add
            {
                _sireListChanged += value;
            }
            remove
            {
                _sireListChanged -= value;
            }
        }

        /// <summary>
        /// Raised after PremiumTrialStarts has reloaded the trial status, which is cached under
        /// "PremiumTrial".
        /// </summary>
        public event Action PremiumTrialChanged
        {
            add
            {
                _premiumTrialChanged += value;
            }
            remove
            {
                _premiumTrialChanged -= value;
            }
        }

        /// <summary>
        /// Raised when LedOperationActiviation changes. No data is fetched, so subscribers must
        /// load whatever they need themselves.
        /// </summary>
        public event Action LedOperationActivationChanged
        {
            add
            {
                _ledOperationActivationChanged += value;
            }
            remove
            {
                _ledOperationActivationChanged -= value;
            }
        }

        /// <summary>
        /// FavoriteKpiUpdated and DashboardKpiRecalculated both reload the same KPI list
        /// ("AllKpis"). The only difference between them is which of the two events is raised.
        /// </summary>
        public event Action FavoriteKpiChanged
        {
            add
            {
                _favoriteKpiChanged += value;
            }
            remove
            {
                _favoriteKpiChanged -= value;
            }
        }

        public event Action DashboardKpiChanged
        {
            add
            {
                _dashboardKpiChanged += value;
            }
            remove
            {
                _dashboardKpiChanged -= value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads the platform connectivity state on every access. GetSyncModel skips a whole poll
        /// while this is false.
        /// </summary>
        public bool IsConnected => Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

        /// <summary>
        /// Set only through SetOutboxModel, so it mirrors the last outbox saved to the cache.
        /// GetSyncModel compares against the cached copy, not against this property.
        /// </summary>
        public OutboxModel OutBoxModel { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// The persisted copy becomes the baseline for the next poll. Any poll values nulled by
        /// failed or forced fetches are saved with it, and that is what makes them differ from the
        /// server next time.
        /// </summary>
        public async Task SetOutboxModel(OutboxModel newOutBox)
        {
            OutBoxModel = newOutBox;
            await CacheHelper.InsertObject("Outbox", newOutBox, CacheType.UserAccount);
        }


        /// <summary>
        /// The search list is loaded first, from the cache or else from the server, so it is ready
        /// before the first poll.
        /// </summary>
        public async Task StartListening()
        {
           await GetSearchEntities().ConfigureAwait(false);
            // Disposes the previous timer, so that calling StartListening twice does not leave two
            // polling loops running.
            _customTimer?.Dispose();
            _customTimer = new CustomTimer();
            // The polling loop runs until StopListening, so it is not awaited: a caller goes on
            // once the search list is loaded and the timer has started.
            _customTimer.StartAsync(o =>
                    {
                        // The callback only starts a sync and returns at once. A tick therefore
                        // does not wait for the network calls of the sync.
                        GetSyncModel().SafeFireAndForget();
                    },
                    null,
                    10000,
                    5000,
                    -1,
                    e => { Mvx.IoCProvider.Resolve<IDebugTraceProvider>().Info("LocalCacheService", "Local cache Finish Timer"); }).SafeFireAndForget();
        }

        /// <summary>
        /// Stops further polling. The timer field is left as is, and a later StartListening
        /// disposes it again before replacing it.
        /// </summary>
        public void StopListening()
        {
            _customTimer?.Dispose();
        }

        /// <summary>
        /// Runs one sync cycle on the thread pool. Fetch the outbox, decide what changed, refetch
        /// that, then save the new outbox only if work was scheduled and no task threw.
        /// </summary>
        private Task GetSyncModel()
        {
            return Task.Run(
                async () =>
                    {
                        try
                        {
                            if (!IsConnected)
                            {
                                return;
                            }

                            var outboxModelResult = await _apiService.Setup.GetOutboxModel().ConfigureAwait(false);

                            // An error or an empty response leaves the cached outbox untouched, so
                            // the next tick compares against the same baseline.
                            if (!outboxModelResult.HasError && outboxModelResult.HasData)
                            {
                                var newBoxModel = outboxModelResult.Data;

                                var oldBoxModel = await CacheHelper
                                                      .GetObject<OutboxModel>("Outbox");
                                var forceBringData = false;

                                // No cached outbox yet (first run, or a cleared cache). Using the
                                // new model as the old one makes every value compare equal, so
                                // forceBringData is what triggers a fetch of every category.
                                if (oldBoxModel == null)
                                {
                                    oldBoxModel = newBoxModel;
                                    forceBringData = true;
                                }

                                // Saving only on true means a cycle whose tasks threw is not
                                // recorded. Every changed key then still differs on the next tick
                                // and is fetched again.
                                if (await HandleOutboxChanges(newBoxModel, oldBoxModel, forceBringData))
                                {
                                    await SetOutboxModel(newBoxModel);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are logged and not rethrown, because the timer callback fires
                            // this task and does not observe it.
                            Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
                        }
                    });
        }

        /// <summary>
        /// Schedules one fetch task per poll key whose value differs from the old outbox, or for
        /// every key when forceBringData is set. It returns true when at least one task ran and all
        /// tasks completed, and false when none was needed or one threw.
        /// </summary>
        private async Task<bool> HandleOutboxChanges(OutboxModel newBoxModel, OutboxModel oldBoxModel, bool forceBringData)
        {
            try
            {
                var tasks = new List<Task<IWebResult>>();

                // Used after a successful login. It nulls every non-Login value in the new outbox,
                // and the saved copy then makes those keys differ on the next poll. Example:
                // server Polls {Login:"2", Search:"x"} after the login succeeds are saved as
                // {Login:"2", Search:null}. The next tick sees "x" != null and reloads search.
                void AddRemainingPolls()
                {
                    var countl = newBoxModel?.Polls?.Count;

                    for (var g = 0; g < countl; g++)
                    {
                        var forceLoginRequest = newBoxModel.Polls.ElementAt(g);

                        if (forceLoginRequest.Key != OutboxKey.Login)
                        {
                            newBoxModel.Polls[forceLoginRequest.Key] = null;
                        }
                    }
                }

                for (var i = 0; i < newBoxModel.Polls.Count; i++)
                {
                    var newOutbox = newBoxModel.Polls.ElementAt(i);
                    // When the old outbox lacks this key, or has no Polls at all, the default pair
                    // has a null Value. Any key new to the server, with a non-null value,
                    // therefore counts as changed.
                    var oldOutbox = oldBoxModel.Polls?.FirstOrDefault(p => p.Key == newOutbox.Key)
                                    ?? default(KeyValuePair<OutboxKey, string>);

                    // Example: old Search "5", new Search "6" → fetch. Both "6" → skipped, unless
                    // this is a forced first run.
                    if (forceBringData || newOutbox.Value != oldOutbox.Value)
                    {
                        switch (newOutbox.Key)
                        {
                            case OutboxKey.Search:
                            case OutboxKey.RfIdTags:

                                // Each case runs its fetch on the thread pool. The tasks proceed
                                // concurrently with one another and with the rest of this loop,
                                // and they are awaited together below.
                                var entityTask = Task.Run(async () =>
                                    {
                                        var res = await GetServerSearchEntities().ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(
                                            newBoxModel,
                                            newOutbox,
                                            res,
                                            _searchEntitiesChanged);

                                        return webResult;
                                    });

                                tasks.Add(entityTask);
                                break;

                            // All three alert-related keys reload the same maintenance-call list,
                            // and no event is raised for them.
                            case OutboxKey.EntityAlerts:
                            case OutboxKey.SystemAlerts:
                            case OutboxKey.TagMaintenanceCallsDashboard:

                                var alertTask = Task.Run(async () =>
                                    {
                                        var res = await GetServerMaintenanceCall().ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, null);

                                        return webResult;
                                    });

                                tasks.Add(alertTask);
                                break;

                            // Reloads the report headers into the "AllReportsl" cache entry, then
                            // raises ReportsChanged.
                            case OutboxKey.ReportsBrowse:

                                var reportsTask = Task.Run(async () =>
                                    {
                                        var res = await GetAllServerReports().ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, _reportsChanged);

                                        return webResult;
                                    });

                                tasks.Add(reportsTask);
                                break;

                            // The graph-setup cases fetch the setup for a GraphType and cache it
                            // under a string key. They raise no event, so views read the refreshed
                            // setup the next time they ask for it.
                            case OutboxKey.ReproductionGraphSetup:

                                var repoGraphTask = Task.Run(async () =>
                                    {
                                        var res = await GetServerSetup<HeatSetupModel>(GraphType.RepoductionGraph, "RepoductionGraph")
                                                      .ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, null);

                                        return webResult;
                                    });

                                tasks.Add(repoGraphTask);
                                break;

                            case OutboxKey.FinishingHealthGraphSetup:

                                var finHealthGraphTask = Task.Run(async () =>
                                    {
                                        var res = await GetServerSetup<HealthFinishingSetupModel>(GraphType.FinishingHealthGraph, "FinishingHealthGraph")
                                                      .ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, null);

                                        return webResult;
                                    });

                                tasks.Add(finHealthGraphTask);
                                break;

                            case OutboxKey.HealthGraphSetup:

                                var healthGraphTask = Task.Run(async () =>
                                    {
                                        var res = await GetServerSetup<HealthSetupModel>(GraphType.HealthGraph, "HealthGraph").ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, null);

                                        return webResult;
                                    });

                                tasks.Add(healthGraphTask);
                                break;

                            case OutboxKey.HeatStressGraphSetup:

                                var groupHsTask = Task.Run(async () =>
                                    {
                                        var res = await GetServerSetup<GroupHeatStressSetupModel>(GraphType.GroupHeatStressGraph, "GroupHeatStressGraph")
                                                      .ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, null);

                                        return webResult;
                                    });

                                tasks.Add(groupHsTask);
                                break;

                            case OutboxKey.FinishingDailyHeatStressGraphSetup:

                                var finHeatStressTask = Task.Run(async () =>
                                    {
                                        var res = await GetServerSetup<FinishingGroupDailyHeatStressSetupModel>(GraphType.FinishingGroupDailyHeatStressGraph, "FinishingGroupDailyHeatStressGraph")
                                                      .ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, null);

                                        return webResult;
                                    });

                                tasks.Add(finHeatStressTask);
                                break;

                            case OutboxKey.DailyHeatStressGraphSetup:

                                var dailyHsTask = Task.Run(async () =>
                                    {
                                        var res = await GetServerSetup<GroupDailyHeatStressSetupModel>(GraphType.GroupDailyHeatStressGraph, "GroupDailyHeatStressGraph")
                                                      .ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, null);

                                        return webResult;
                                    });

                                tasks.Add(dailyHsTask);
                                break;

                            case OutboxKey.DailyBranchHeatStressGraphSetup:

                                var dailyBranchHsTask = Task.Run(async () =>
                                    {
                                        var res = await GetServerSetup<BranchHeatStressSetupModel>(GraphType.GroupDailyHeatStressGraph, "BranchHeatStressGraph")
                                                      .ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, null);

                                        return webResult;
                                    });

                                tasks.Add(dailyBranchHsTask);
                                break;

                            // Reloads the sire lists into "AllSireLists" with the user-account
                            // cache type, then raises SireListChanged.
                            case OutboxKey.SireList:

                                var sireListTask = Task.Run(async () =>
                                    {
                                        var res = await GetAllServerSireLists().ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, _sireListChanged);

                                        return webResult;
                                    });

                                tasks.Add(sireListTask);
                                break;

                            case OutboxKey.ShiftUpdated:

                                // Without sorting enabled, no task is scheduled and the new value
                                // is saved as is. A shift change is then not fetched again later,
                                // even if sorting becomes enabled.
                                if (_loginService?.LoginData?.IsSortingEnabled == true)
                                {
                                    var sortingTask = Task.Run(async () =>
                                        {
                                            var res = await GetSortingGateConfiguration().ConfigureAwait(false);
                                            var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, null);

                                            return webResult;
                                        });

                                    tasks.Add(sortingTask);
                                }

                                break;

                            case OutboxKey.Login:

                                // A forced run already fetches every other key, which is what a
                                // successful login would otherwise cause, so the login call is
                                // skipped.
                                if (forceBringData)
                                {
                                    break;
                                }
                                var loginTask = Task.Run(async () =>
                                    {
                                        // A login that succeeds (or returns 404) runs
                                        // AddRemainingPolls, which makes all other categories
                                        // reload on the next poll.
                                        var res = await _loginService.Login().ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(
                                            newBoxModel,
                                            newOutbox,
                                            res,
                                            () => { AddRemainingPolls(); });

                                        return webResult;
                                    });

                                tasks.Add(loginTask);
                                break;

                            case OutboxKey.PremiumTrialStarts:

                                var preTask = Task.Run(async () =>
                                    {
                                        var res = await GetPremiumTrial().ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, _premiumTrialChanged);

                                        return webResult;
                                    });

                                tasks.Add(preTask);
                                break;

                            case OutboxKey.LedOperationActiviation:

                                // Nothing is fetched for this key. A synthetic successful result
                                // lets HandleRequestOutbox raise the event and keep the poll
                                // value.
                                var ledTask = Task.Run(() =>
                                    {
                                        var res = new WebResult<bool>
                                                      {
                                                          HasError = false
                                                      };

                                        var webResult = HandleRequestOutbox(
                                            newBoxModel,
                                            newOutbox,
                                            res,
                                            _ledOperationActivationChanged);

                                        return webResult;
                                    });

                                tasks.Add(ledTask);
                                break;

                            case OutboxKey.FavoriteKpiUpdated:

                                // Reloads every KPI into "AllKpis" and raises the favourites
                                // event. The next case does the same fetch but raises the
                                // dashboard event.
                                var favTask = Task.Run(async () =>
                                    {
                                        var res = await GetAllServerKpis().ConfigureAwait(false);
                                        var webResult= HandleRequestOutbox(newBoxModel, newOutbox, res, _favoriteKpiChanged);

                                        return webResult;
                                    });

                                tasks.Add(favTask);
                                break;

                            case OutboxKey.DashboardKpiRecalculated:
                                var dashTask = Task.Run(
                                    async () =>
                                        {
                                            var res = await GetAllServerKpis().ConfigureAwait(false);

                                            var webResult=HandleRequestOutbox(
                                                newBoxModel,
                                                newOutbox,
                                                res,
                                                _dashboardKpiChanged);

                                            return webResult;
                                        });

                                tasks.Add(dashTask);
                                break;
                        }
                    }
                }

                // If any fetch throws, WhenAll rethrows it and the catch below returns false, so
                // this new outbox is not saved.
                await Task.WhenAll(tasks);
                // True only when at least one category was scheduled. When nothing changed the
                // outbox is not rewritten, and a forced run with only a Login key does not save a
                // baseline either.
                return tasks.IsNotNullOrEmpty();
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// Decides whether one category's fetch counts as done. A null result, or an error other
        /// than 404, nulls that key in the outbox being built so it is retried later. A success or
        /// a 404 calls onSuccess and keeps the server's value. For example, a 404 on reports still
        /// raises ReportsChanged.
        /// </summary>
        private IWebResult HandleRequestOutbox(
            OutboxModel newBoxModel,
            KeyValuePair<OutboxKey, string> newOutbox,
            IWebResult webResult,
            Action onSuccess)
        {
            if (webResult == null || (webResult.HasError && webResult.StatusCode != HttpStatusCode.NotFound))
            {
                newBoxModel.Polls[newOutbox.Key] = null;
                return webResult;
            }

            onSuccess?.Invoke();
            return webResult;
        }

        #region _Temp

        public object GetTempObject { set; get; }

        #endregion

        /// <summary>
        /// Get search entities, Not respond for refresh data
        /// </summary>
        /// <returns></returns>
        public async Task<WebResult<CollectionResult<SearchEntity>>> GetSearchEntities()
        {
            // Reads the cached list first and goes to the server only if the cache has no result
            // collection. This method never refreshes a list that is already cached.
            var setupData = await CacheHelper
                                .GetObject<WebResult<CollectionResult<SearchEntity>>>("SearchList")
                                .ConfigureAwait(false);

            if (setupData?.Data?.Result == null)
            {
                setupData = await GetServerSearchEntities().ConfigureAwait(false);
            }

            return setupData;
        }

        /// <summary>
        /// Maps the graph type to its cache key, then always calls the server. Unlike the other
        /// public getters here, the cache is never read first.
        /// </summary>
        public async Task<WebResult<T>> GetSetup<T>(GraphType graphType)
            where T : BaseSetupModel
        {
            string setupKey = null;

            switch (graphType)
            {
                case GraphType.RepoductionGraph:
                    setupKey = "RepoductionGraph";
                    break;
                case GraphType.FinishingHealthGraph:
                    setupKey = "FinishingHealthGraph";
                    break;
                case GraphType.HealthGraph:
                    setupKey = "HealthGraph";
                    break;
                case GraphType.GroupHeatStressGraph:
                    setupKey = "GroupHeatStressGraph";
                    break;
                case GraphType.FinishingGroupDailyHeatStressGraph:
                    setupKey = "FinishingGroupDailyHeatStressGraph";
                    break;
                case GraphType.GroupDailyHeatStressGraph:
                    setupKey = "GroupDailyHeatStressGraph";
                    break;
                case GraphType.BranchHeatStressGraph:
                    setupKey = "BranchHeatStressGraph";
                    break;
                // These graph types have no cache key, so GetServerSetup receives a null key for
                // them.
                case GraphType.ActivityGraph:
                case GraphType.RuminationGraph:
                case GraphType.GroupConsistencyGraph:
                    break;
                default:
                    // Any other graph type is logged as missing a key and still goes to the server
                    // with a null key.
                    _logService.LogInfoAndBreak($"Missing setup key for Graph Type : {graphType}");
                    break;
            }

            return await GetServerSetup<T>(graphType, setupKey);
        }

        /// <summary>
        /// Returns the cached sire lists when their Data is present, otherwise fetches them from
        /// the server. The server fetch caches the result only if it has no error.
        /// </summary>
        public async Task<WebResult<CollectionResult<SireModel>>> GetAllSireLists()
        {
            var sireList = await CacheHelper
                               .GetObject<WebResult<CollectionResult<SireModel>>>("AllSireLists");

            if (sireList?.Data == null)
            {
                sireList = await GetAllServerSireLists();
            }

            return sireList;
        }

        /// <summary>
        /// Same cache-then-server pattern for maintenance calls, stored under "MaintenanceCall".
        /// </summary>
        public async Task<WebResult<List<AlertModel>>> GetMaintenanceCall()
        {
            var maintenanceList = await CacheHelper
                                      .GetObject<WebResult<List<AlertModel>>>("MaintenanceCall");

            if (maintenanceList?.Data == null)
            {
                maintenanceList = await GetServerMaintenanceCall();
            }

            return maintenanceList;
        }

        /// <summary>
        /// The key "AllReportsl" must be spelled the same here, in GetAllServerReports and in
        /// SetReportIsFavorite, or the cached reports are never found.
        /// </summary>
        public async Task<WebResult<List<ReportHeaderModel>>> GetAllReports()
        {
            var reportsList = await CacheHelper
                                  .GetObject<WebResult<List<ReportHeaderModel>>>("AllReportsl");

            if (reportsList?.Data == null)
            {
                reportsList = await GetAllServerReports();
            }

            return reportsList;
        }

        /// <summary>
        /// The result is returned whether or not it has an error, but only an error-free result
        /// replaces the cached "SearchList".
        /// </summary>
        public async Task<WebResult<CollectionResult<SearchEntity>>> GetServerSearchEntities()
        {
            var res = await _apiService.Entity.GetSearchEntities();

            if (!res.HasError)
            {
                await CacheHelper
                    .InsertObject(
                        "SearchList",
                        res,
                        CacheType.UserAccount);
            }

            return res;
        }

        /// <summary>
        /// Unlike the other fetchers, this one caches only the Data of the result, and only when it
        /// has data.
        /// </summary>
        private async Task<WebResult<PremiumTrialStatusModel>> GetPremiumTrial()
        {
            var res = await _apiService.Setup.GetPremiumTrial();

            if (!res.HasError && res.HasData)
            {
                await CacheHelper
                    .InsertObject(
                        "PremiumTrial",
                        res.Data);
            }

            return res;
        }

        /// <summary>
        /// Caches the whole WebResult under setupKey when there is no error. Callers choose the
        /// key, so each graph type has its own entry.
        /// </summary>
        private async Task<WebResult<T>> GetServerSetup<T>(GraphType graphType, string setupKey)
            where T : BaseSetupModel
        {
            var res = await _apiService.Cards.GetSetup<T>(graphType);

            if (!res.HasError)
            {
                await CacheHelper
                    .InsertObject(
                        setupKey,
                        res);
            }

            return res;
        }

        private async Task<WebResult<CollectionResult<SireModel>>> GetAllServerSireLists()
        {
            var res = await _apiService.Sire.GetAllSireLists();

            if (!res.HasError)
            {
                await CacheHelper
                    .InsertObject(
                        "AllSireLists",
                        res,
                        CacheType.UserAccount);
            }

            return res;
        }

        /// <summary>
        /// The sorting gate metadata goes to the login service and is not written to the cache.
        /// </summary>
        private async Task<WebResult<SortingGateMetaDataModel>> GetSortingGateConfiguration()
        {
            var res = await _apiService.Sorting.GetSortingGateMetaData();

            if (!res.HasError)
            {
                _loginService.SortingGateMetaData = res.Data;
            }

            return res;
        }

        /// <summary>
        /// Public so that callers can force a reload. GetMaintenanceCall uses it only when the
        /// cache is empty.
        /// </summary>
        public async Task<WebResult<List<AlertModel>>> GetServerMaintenanceCall()
        {
            var res = await _apiService.Dashboard.GetMaintenanceCall();

            if (!res.HasError)
            {
                await CacheHelper
                    .InsertObject(
                        "MaintenanceCall",
                        res);
            }

            return res;
        }

        /// <summary>
        /// Passes false to GetAllReports and caches the result under "AllReportsl" when there is no
        /// error.
        /// </summary>
        public async Task<WebResult<List<ReportHeaderModel>>> GetAllServerReports()
        {
            var res = await _apiService.Dashboard.GetAllReports(false);

            if (!res.HasError)
            {
                await CacheHelper
                    .InsertObject(
                        "AllReportsl",
                        res);
            }

            return res;
        }

        /// <summary>
        /// The result is cached under "AllKpis" and returned to both KPI outbox cases.
        /// </summary>
        public async Task<WebResult<List<KpiModel>>> GetAllServerKpis()
        {
            var res = await _apiService.Dashboard.GetAllKpi();

            if (!res.HasError)
            {
                await CacheHelper
                    .InsertObject(
                        "AllKpis",
                        res);
            }

            return res;
        }

        /// <summary>
        /// Only overwrites an entry that already exists. If the key was never cached, the change
        /// made by the caller stays in memory and is not written.
        /// </summary>
        private async Task SetCacheItem<T>(string key, T cacheItem)
            where T : class
        {
            var data = await CacheHelper.GetObject<T>(key);
            if (data != null)
            {
                await CacheHelper.InsertObject(key, cacheItem);
            }
        }

        #region Observers

        /// <summary>
        /// With refreshAll false, subscribers get the new name but the cached search list keeps the
        /// old one.
        /// </summary>
        public async Task SetEntityName(int entityId, string entityName, bool refreshAll = true)
        {
            _entityNameChanged?.Invoke(entityName);

            if (refreshAll)
            {
                var searchList = await GetSearchEntities();
                // The entity is found by id and renamed in the list object read from the cache.
                // That list is then written back to the cache.
                var searchEntity = searchList?.Data?.Result?.FirstOrDefault(e => e.EntityId == entityId);
                if (searchEntity != null)
                {
                    searchEntity.EntityName = entityName;
                    await SetCacheItem("SearchList", searchList);
                }
            }
        }

        /// <summary>
        /// Replaces the cached sire that has the same Id as the updated one. If no sire matches,
        /// the cache is left unchanged.
        /// </summary>
        public async Task UpDateSire(WebResult<SireModel> res)
        {
            if (!res.HasError && res.HasData)
            {
                var sireList = await GetAllSireLists();
                var index = sireList.Data.Result.FindIndex(s => s.Id == res.Data.Id);
                if (index >= 0)
                {
                    sireList.Data.Result[index] = res.Data;
                    await SetCacheItem("AllSireLists", sireList);
                }
            }
        }

        /// <summary>
        /// Add Sire to sire list cache
        /// </summary>
        /// <param name="res"></param>
        public async Task AddSire(WebResult<SireModel> res)
        {
            // A sire whose Id is already in the list is not added a second time. The list is still
            // written back.
            if (!res.HasError && res.HasData)
            {
                var sireList = await GetAllSireLists();

                if (sireList?.Data?.Result != null && sireList.Data.Result.FirstOrDefault(s => s.Id == res.Data.Id) == null)
                {
                    sireList.Data.Result.Add(res.Data);
                }

                await SetCacheItem("AllSireLists", sireList);
            }
        }

        /// <summary>
        /// Removes the sire with sireId from the cached list, but only when the server call
        /// reported no error and the sire is found.
        /// </summary>
        public async Task RemoveSire(WebResult<ErrorTypeModelResult> res, int sireId)
        {
            if (!res.HasError)
            {
                var sireList = await GetAllSireLists();
                var sire = sireList.Data.Result.FirstOrDefault(s => s.Id == sireId);

                if (sire != null)
                {
                    sireList.Data.Result.Remove(sire);
                    await SetCacheItem("AllSireLists", sireList);
                }
            }
        }

        /// <summary>
        /// Requires a response that is not UpdateResponse.Failed. The report header whose Key
        /// equals reportId then gets its favourite flag set, and the cached list is rewritten.
        /// </summary>
        public async Task SetReportIsFavorite(WebResult<UpdateResponse> res, int reportId, bool isFavorite)
        {
            if (!res.HasError && res.HasData && res.Data != UpdateResponse.Failed)
            {
                var allReports = await GetAllReports();
                var report = allReports.Data.FirstOrDefault(r => r.Key == reportId);
                if (report != null)
                {
                    report.IsFavorite = isFavorite;
                    await SetCacheItem("AllReportsl", allReports);
                }
            }
        }

        #endregion

        #endregion
    }
}
