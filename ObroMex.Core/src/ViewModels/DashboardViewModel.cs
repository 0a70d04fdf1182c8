/*
 * Drives the farm dashboard screen. It loads reports, favorite KPIs and maintenance alerts from
 * the data service, groups them into category cards, and sends taps on alerts, reports and KPIs to
 * other screens. Initialize picks the alert background by farm mode, runs a first Refresh, checks
 * for a pending premium trial and subscribes to trial changes. OnNavigateTo subscribes to report
 * and KPI change events and refreshes on every visit after the first; OnNavigateFrom and OnDestroy
 * unsubscribe. Refresh and RefreshDashboard both fetch reports and KPIs in parallel and hand them
 * to BuildCategories, which replaces CategoryList, but only Refresh also rebuilds the alerts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Dashboard;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Filters;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.KPI;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.ViewModels.KPI;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Core.ViewModels.Cards.GroupCard;
using ObroMex.Core.ViewModels.Reports;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels
{
    /// <summary>
    /// viewmodel for dashboard.
    /// </summary>
    public class DashboardViewModel : BaseViewModel<InitParams>
    {
        #region Members

        /// <summary>
        /// Set in Initialize and cleared by the first OnNavigateTo, which then skips its own
        /// Refresh because Initialize has already loaded the data.
        /// </summary>
        private bool _isFirstTime;
        private ICommand _alertSelectedCommand;
        private ICommand _selectedReportCommand;
        private List<AlertWrapper> _alerts;
        private bool _alertsVisibility;
        private string _imgAlertBackground;
        private ObservableCollection<DashboardCategoryWrapper> _categoryList;

        /// <summary>
        /// Latches once the activate-premium-trial dialog has been shown, so later trial-change
        /// events do not show it again for this viewmodel instance.
        /// </summary>
        private bool _dialogAlreadyShow;
        #endregion

        #region Properties

        /// <summary>
        /// is in suspend mode.
        /// </summary>
        public bool IsInSuspendMode => AppServices.BizModelRepository.IsSuspendMode;

        /// <summary>
        /// Passed along with every analytics view and event tracked from this viewmodel.
        /// </summary>
        public bool IsFinishingPlan => AppServices.BizModelRepository.IsFinishingPackage;

        /// <summary>
        /// on alert selected command.
        /// </summary>
        public ICommand AlertSelectedCommand
        {
            get
            {
                // Created on first access and then reused, so every binding gets the same command
                // instance.
                if (_alertSelectedCommand == null)
                {
                    _alertSelectedCommand = new MvxAsyncCommand<int>(OnAlertSelectedCommand);
                }
                return _alertSelectedCommand;
            }
        }

        /// <summary>
        /// on selected report command.
        /// </summary>
        public ICommand SelectedReportCommand
        {
            get
            {
                if (_selectedReportCommand == null)
                {
                    _selectedReportCommand = new MvxAsyncCommand<ReportHeaderModel>(OnSelectedReportCommand);
                }
                return _selectedReportCommand;
            }
        }

        /// <summary>
        /// user alerts.
        /// </summary>
        public List<AlertWrapper> Alerts
        {
            get => _alerts;
            set
            {
                SetProperty(ref _alerts, value);
                // Runs after SetProperty, so it reads the new list. Refresh relies on this by
                // assigning Alerts in its finally block instead of setting AlertsVisibility
                // itself.
                AlertsVisibility = _alerts.IsNullOrEmpty();
            }
        }

        /// <summary>
        /// is alerts visibility.
        /// </summary>
        public bool AlertsVisibility
        {
            get => _alertsVisibility;
            set => SetProperty(ref _alertsVisibility, value);
        }

        /// <summary>
        /// alert background.
        /// </summary>
        public string ImgAlertBackground
        {
            get => _imgAlertBackground;
            set => SetProperty(ref _imgAlertBackground, value);
        }

        /// <summary>
        /// dashboard list.
        /// </summary>
        public ObservableCollection<DashboardCategoryWrapper> CategoryList
        {
            get => _categoryList;
            set => SetProperty(ref _categoryList, value);
        }

        #endregion

        #region Init

        /// <summary>
        /// initialize viewmodel.
        /// </summary>
        public override async Task Initialize()
        {
            try
            {
                // Set before any await, so the first OnNavigateTo finds it set and does not start
                // a second Refresh.
                _isFirstTime = true;

                await base.Initialize();

                // Only Dairy and Beef choose a background image; any other FarmMode leaves
                // ImgAlertBackground unchanged.
                switch (AppServices.LoginService.FarmModePlan)
                {
                    case FarmMode.Dairy:
                        ImgAlertBackground = "dashboard_graphics_dairy";
                        break;
                    case FarmMode.Beef:
                        ImgAlertBackground = "dashboard_graphics_beef";
                        break;
                }

                await Refresh();
                await CheckIfPremiumTrialChanged();

                // Removing the handler before adding it keeps a single subscription if Initialize
                // runs again on the same instance.
                AppServices.CacheService.PremiumTrialChanged -= OnCheckIfPremiumTrialChanged;
                AppServices.CacheService.PremiumTrialChanged += OnCheckIfPremiumTrialChanged;
            }
            catch (Exception ex)
            {
                // Any exception from loading or from the trial check is logged here and not
                // rethrown, so the screen keeps whatever state was set before the failure.
                AppServices.LogService.LogInfoAndBreak(ex.ToString());
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            AppServices.CacheService.PremiumTrialChanged -= OnCheckIfPremiumTrialChanged;
            // The reports and indicator handlers are also dropped here because the viewmodel may be destroyed
            // while still navigated to, without OnNavigateFrom having run.
            AppServices.CacheService.ReportsChanged -= ReportsChanged;
            AppServices.CacheService.FavoriteKpiChanged -= OnKpiChanged;
            AppServices.CacheService.DashboardKpiChanged -= OnKpiChanged;
        }

        /// <summary>
        /// on navigate to.
        /// </summary>
        public override async void OnNavigateTo()
        {
            base.OnNavigateTo();

            AppServices.AnalyticBizModelProvider.TrackView("dashboard", IsFinishingPlan);

            // The farm name is used as the title when login data has one; otherwise the localized
            // dashboard menu text is used.
            if (!string.IsNullOrEmpty(AppServices.LoginService.LoginData?.FarmName))
            {
                Title = AppServices.LoginService.LoginData.FarmName;
            }
            else
            {
                Title = TextSource["Menu_Dashboard"];
            }

            // These handlers are added on every navigation to the screen. Each addition must be
            // matched by a removal in OnNavigateFrom or OnDestroy, otherwise one event would
            // trigger several rebuilds.
            AppServices.CacheService.ReportsChanged += ReportsChanged;
            AppServices.CacheService.FavoriteKpiChanged += OnKpiChanged;
            AppServices.CacheService.DashboardKpiChanged += OnKpiChanged;

            if (_isFirstTime)
            {
                // this is because we already refresh in init
                _isFirstTime = false;
                return;
            }

            // Returning visits reload reports, KPIs and alerts, because changes made on other
            // screens may not have raised an event here.
            await Refresh();
        }

        /// <summary>
        /// when a view is navigated from.
        /// </summary>
        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();
            Title = string.Empty;

            AppServices.CacheService.ReportsChanged -= ReportsChanged;
            AppServices.CacheService.FavoriteKpiChanged -= OnKpiChanged;
            AppServices.CacheService.DashboardKpiChanged -= OnKpiChanged;
        }

        #endregion

        #region Events

        /// <summary>
        /// on reports changed event.
        /// </summary>
        private async void ReportsChanged()
        {
            // Bridges the parameterless cache event to the async rebuild. The event raiser does
            // not wait for the rebuild to finish.
            await RefreshDashboard();
        }

        /// <summary>
        /// A lighter reload than Refresh: it skips alerts, IsLoading and network-error
        /// registration. If the report fetch fails, CategoryList is left as it was. If the KPI
        /// fetch fails, GetFavoriteKpis returns an empty list and the cards show only favorite
        /// reports.
        /// </summary>
        private async Task RefreshDashboard()
        {
            Task<WebResult<List<ReportHeaderModel>>> res = AppServices.DataService.GetAllReports(false);
            Task<List<KpiModel>> resKpi = GetFavoriteKpis();
            await Task.WhenAll(res, resKpi);

            if (res.Result.SucessWithData)
            {
                List<ReportHeaderModel> allReports = res.Result.Data.ToList();
                await BuildCategories(allReports, resKpi.Result);
            }
        }

        private async void OnKpiChanged()
        {
            await KpiChanged();
        }

        private async void OnCheckIfPremiumTrialChanged()
        {
            await CheckIfPremiumTrialChanged();
        }

        /// <summary>
        /// build dashboard categories.
        /// </summary>
        private Task BuildCategories(IReadOnlyCollection<ReportHeaderModel> list, IReadOnlyCollection<KpiModel> kpi)
        {
            // Runs on the thread pool and publishes the result by replacing CategoryList in one
            // assignment, rather than changing the bound collection item by item.
            return Task.Run(() =>
            {
                list = list.Where(r => r.Key != 106).ToList();

                var dashboard = new List<DashboardCategoryWrapper>();

                // build list by categories.
                Dictionary<ReportCategory, List<ReportHeaderModel>>
                    categories =
                        list.GroupBy(i => i.Category)
                            .ToDictionary(t => t.Key, t => t.ToList());

                // Reports whose category is Null never form a card.
                IEnumerable<ReportCategory> categoryKey = categories.Keys.Except(new List<ReportCategory>() { ReportCategory.Null });

                foreach (var cat in categoryKey)
                {
                    var favoriteReports = categories[cat].Where(c => c.IsFavorite).ToList();

                    // GetFavoriteKpis supplies at least one entry, real or a None placeholder, for
                    // every category found in the KPI data. kpiModel is therefore null only when
                    // the category is missing from that data or the KPI fetch failed.
                    KpiModel kpiModel = kpi?.FirstOrDefault(k => k.Category == cat);
                    DashboardCategoryWrapper group;

                    if (kpiModel != null)
                    {
                        string kpiKey = $"Enum_{nameof(KpiName)}_{kpiModel.Name}";
                        string kpiName = this.TextSource[kpiKey];
                        // A None placeholder shows an empty main value, while a real KPI without a
                        // value shows "--". For example, a percentage KPI with value 42 becomes
                        // "42%" in its KPI color, and one with a null value becomes "--" in
                        // "#FFFFFF" with no suffix.
                        string textEmpty = (kpiModel.Name == KpiName.None) ? string.Empty : "--";

                        string mainValue = kpiModel.MainValue?.Value?.ToString() ?? textEmpty;
                        string secondaryValue = kpiModel.SecondaryValue?.Value?.ToString() ?? string.Empty;

                        string colorCode = mainValue.Equals(textEmpty) ? "#FFFFFF" : ReportHelper.GetIconColorByKpiColorCode(kpiModel.ColorCode);
                        string suffix = kpiModel.MainValue?.Type == KpiValueType.Percentage ? "%" : string.Empty;

                        // The card gets the report, KPI-browse and KPI-remove handlers plus the
                        // KPI name. ShowAddButton is true only for the None placeholder, so
                        // categories without a favorite KPI offer adding one.
                        group = new DashboardCategoryWrapper(cat, this.OnSelectedReportCommand, this.OnSelectedKpiCommand, this.OnRemoveKpiCommand, kpiModel.Name)
                        {
                            ReportItems = new ObservableCollection<ReportHeaderModel>(favoriteReports),
                            KpiName = kpiName,
                            MainValue = mainValue.Equals(textEmpty) ? mainValue : mainValue + suffix,
                            MainValueColor = colorCode,
                            SecondaryValue = secondaryValue,
                            ShowAddButton = kpiModel.Name == KpiName.None
                        };
                    }
                    else
                    {
                        // Without a matching KPI, the card carries only the category's favorite
                        // reports and leaves its KPI fields at their defaults.
                        group = new DashboardCategoryWrapper(cat, this.OnSelectedReportCommand, this.OnRemoveKpiCommand)
                        {
                            ReportItems = new ObservableCollection<ReportHeaderModel>(favoriteReports)
                        };

                    }

                    // A placeholder KPI also counts here. Every category present in the KPI data
                    // therefore gets a card even when it has no favorite reports.
                    if (!favoriteReports.IsNullOrEmpty() || kpiModel != null)
                    {
                        dashboard.Add(group);
                    }
                }

                // Assigned from the background task; SetProperty raises the change notification
                // for the new collection.
                CategoryList = new ObservableCollection<DashboardCategoryWrapper>(dashboard);
            });
        }

        private async Task CheckIfPremiumTrialChanged()
        {
            // The dialog needs all of the following: a cached trial in AwaitingApproval, a user
            // who is allowed to activate it, and no earlier dialog from this instance.
            PremiumTrialStatusModel premiumTrial = await CacheHelper.GetObject<PremiumTrialStatusModel>("PremiumTrial", null, CacheType.UserAccount);
            if (premiumTrial != null
                && premiumTrial.Status == PremiumTrialStatus.AwaitingApproval
                && AppServices.BizModelRepository.IsUserCanActivatePremiumTrial() && !_dialogAlreadyShow)
            {
                _dialogAlreadyShow = true;

                // On confirmation, the cached model is marked Active and sent through
                // EditPremiumTrial. The shown flag stays set whether or not the user confirms.
                AppServices.NotifyUserProvider.ShowActivatePremiumTrialDialog(async () =>
                {
                    premiumTrial.Status = PremiumTrialStatus.Active;
                    await AppServices.DataService.EditPremiumTrial(premiumTrial);
                });
            }
        }

        /// <summary>
        /// refreshes the kpi value.
        /// </summary>
        private async Task KpiChanged()
        {
            await RefreshDashboard();
        }

        /// <summary>
        /// refresh dashboard.
        /// </summary>
        private async Task Refresh()
        {
            // The whole body runs on the thread pool and registers Refresh itself as the
            // network-error retry. There is no catch block, so an exception still reaches the
            // caller after the finally block has published alerts, unregistered the retry and
            // cleared IsLoading.
            await Task.Run(async () =>
            {
                // Starts empty, so Alerts becomes an empty list when the maintenance fetch fails
                // or anything throws.
                var temp = new List<AlertWrapper>();

                try
                {
                    // Hides the alert area while loading. The Alerts assignment in finally sets
                    // AlertsVisibility again.
                    this.AlertsVisibility = false;

                    this.RegisterForNetWorkError(Refresh);

                    this.IsLoading = true;

                    Task<WebResult<List<ReportHeaderModel>>> taskAllReports = AppServices.DataService.GetAllReports(false);
                    Task<WebResult<List<AlertModel>>> taskMaintenaceCalls = AppServices.DataService.GetMaintenanceCall();
                    Task<List<KpiModel>> resKpi = GetFavoriteKpis();
                    // The three requests run in parallel. Categories are rebuilt only when reports
                    // succeed with data, and alerts only when the maintenance call succeeds with
                    // data.
                    await Task.WhenAll(taskAllReports, taskMaintenaceCalls, resKpi);

                    if (taskAllReports.Result.SucessWithData)
                    {
                        await BuildCategories(taskAllReports.Result.Data, resKpi.Result);
                    }

                    if (!taskMaintenaceCalls.Result.HasError && taskMaintenaceCalls.Result.HasData)
                    {
                        // Drops alerts whose AlertLocalization and AlertType are both zero; an
                        // alert is kept if either one is nonzero.
                        temp = taskMaintenaceCalls.Result.Data.Where(a => a.AlertLocalization != 0 || a.AlertType != 0).Select(a => new AlertWrapper(a)).ToList();

                        int maintenanceCount = temp.Count(a => a.Alert.AlertType == AlertTypes.Maintenance);
                        foreach (AlertWrapper alert in temp)
                        {
                            // True only for maintenance alerts when there is more than one. For
                            // example, two maintenance alerts and one distress alert give a count
                            // of 2: both maintenance alerts pass true and the distress alert
                            // passes false.
                            bool hasSeveralMaintenance = alert.Alert.AlertType == AlertTypes.Maintenance && maintenanceCount > 1;
                            alert.CalcDate = ReportHelper.GetCalcDateDashboard(alert.Alert.AlertDateTime, hasSeveralMaintenance, true);
                        }
                    }
                }
                finally
                {
                    // visibility depends on Alerts.
                    Alerts = temp;

                    this.UnRegisterForNetWorkError();

                    this.IsLoading = false;
                }
            });
        }

        /// <summary>
        /// on alert selected command.
        /// </summary>
        private async Task OnAlertSelectedCommand(int index)
        {
            try
            {
                // Alerts without an EntityId are ignored, because the navigation arguments are
                // built from it.
                AlertWrapper alertWrapper = Alerts.GetItemInIndex(index);
                if (alertWrapper.IsNull() || alertWrapper.Alert.IsNull() || alertWrapper.Alert.EntityId == null)
                {
                    return;
                }

                // Suspend mode is checked after the alert has been validated. It blocks navigation
                // with a message and logs the alert index.
                if (IsInSuspendMode)
                {
                    AppServices.BizModelRepository.ShowSuspendModeMessage();
                    AppServices.LogService.Info("ALERT", $"Alert fired in SuspendMode. Alert index = {index}");
                    return;
                }

                AppServices.LogService.Info("ALERT", $"Alert fired: {alertWrapper.Alert.AlertType}");

                var alertModel = alertWrapper.Alert;
                // Built once and shared by every branch; each branch navigates with the alert's
                // EntityId.
                var args = GetNavigationAlertArgs(alertModel);

                switch (alertModel.AlertType)
                {
                    case AlertTypes.Maintenance:
                        AppServices.AnalyticBizModelProvider.TrackEvent("dashboard_alert",
                            alertModel.AlertType.ToString(), IsFinishingPlan);

                        // set calculation
                        string calc = alertModel.AlertLocalization.ToString();
                        var calculation = new FilterModel("MaintenanceCallsIssueIDCalculation", calc, TextSource[calc]);
                        args.JsonParams = JsonHelper.SerializeObject(calculation);

                        await AppServices.NavigationService.NavigateToView<ReportsViewModel, InitParams>(args);

                        break;
                    case AlertTypes.GroupRoutine:
                        AppServices.AnalyticBizModelProvider.TrackEvent("dashboard_alert",
                            alertModel.AlertType.ToString(),IsFinishingPlan);

                        // Group routine alerts open the group card for the entity; distress alerts
                        // open the cow card.
                        await AppServices.NavigationService.NavigateToView<GroupCardViewModel, InitParams>(args);
                        break;
                    case AlertTypes.Distress:
                        AppServices.AnalyticBizModelProvider.TrackEvent("dashboard_alert",
                            alertModel.AlertType.ToString(),IsFinishingPlan);

                        await AppServices.NavigationService.NavigateToView<CowCardViewModel, InitParams>(args);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures while navigating are passed to the log service rather than surfacing
                // from the command.
                AppServices.LogService.HandleException(ex);
            }
        }

        /// <summary>
        /// get args for fired alert.
        /// </summary>
        private InitParams GetNavigationAlertArgs(AlertModel alertModel)
        {
            // GetValueOrDefault would give 0 for a missing EntityId, but OnAlertSelectedCommand
            // rejects that case before calling here.
            return new InitParams { EntityId = alertModel.EntityId.GetValueOrDefault() };
        }

        private async Task<List<KpiModel>> GetFavoriteKpis()
        {
            // Returns the favorite KPIs plus a None placeholder for each category that has no
            // favorite. For example, A (category X, favorite), B (X) and C (Y) give [A,
            // placeholder for Y]. On failure it returns an empty list.
            WebResult<List<KpiModel>> res = await AppServices.DataService.GetAllKpi();
            if (res.SucessWithData)
            {
                var favorites = res.Data.FindAll(kpi => kpi.IsFavorite).ToList();
                foreach (ReportCategory reportCategory in res.Data.Select(kpi => kpi.Category).Distinct())
                {
                    if (favorites.All(kpi => kpi.Category != reportCategory))
                    {
                        favorites.Add(new KpiModel()
                        {
                            Name = KpiName.None,
                            Category = reportCategory,
                            ColorCode = KpiColorCode.Intermediate,
                            Graph = null,
                            GraphValue = default(double?),
                            IsFavorite = true,
                            MainValue = null,
                            Order = 0,
                            SecondaryValue = null
                        });
                    }
                }

                return favorites;
            }

            return await Task.FromResult(new List<KpiModel>());
        }

        /// <summary>
        /// on selected report command.
        /// </summary>
        /// <param name="report"> report. </param>
        private async Task OnSelectedReportCommand(ReportHeaderModel report)
        {
            // Suspend mode is checked before the null check, so any tap in suspend mode shows the
            // message. A report with CanEnter false is ignored silently.
            if (IsInSuspendMode)
            {
                AppServices.BizModelRepository.ShowSuspendModeMessage();
                return;
            }

            if (report == null || !report.CanEnter) return;

            AppServices.AnalyticBizModelProvider.TrackEvent("navigate_to_report", report.Name, IsFinishingPlan);
            // The report's Key becomes the EntityId that ReportsViewModel receives.
            await AppServices.NavigationService.NavigateToView<ReportsViewModel, InitParams>(new InitParams() { EntityId = report.Key });
        }

        private async Task OnSelectedKpiCommand(ReportCategory report)
        {
            // Opens the KPI browser for the tapped card's category.
            await AppServices.NavigationService.NavigateToView<KpiBrowserViewModel, ReportCategory>(report);
        }

        private async Task OnRemoveKpiCommand(ReportCategory report, KpiName name)
        {
            try
            {
                // Only admins and farm managers can remove a KPI; other users return silently with
                // no message.
                if (!AppServices.BizModelRepository.IsAdminOrFarmManager())
                {
                    return;
                }

                IsLoading = true;
                var kpiDelete = new FavoriteKpiDelete
                {
                    Category = report,
                    FavoriteToRemove = name
                };

                // On success the full Refresh runs, which also reloads alerts. IsLoading is
                // cleared in this finally block as well as inside Refresh.
                WebResult<ErrorModelResult> res = await AppServices.DataService.UpdateFavoriteKpi(kpiDelete);

                if (res.SucessWithData && res.Data.Succeeded)
                {
                    AppServices.NotifyUserProvider.ShowDone();
                    await Refresh();
                }
                else
                {
                    ErrorHelper.ShowErrorModel(res);
                }
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        #endregion
    }
}
