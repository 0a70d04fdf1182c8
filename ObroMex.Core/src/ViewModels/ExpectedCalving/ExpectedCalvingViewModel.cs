/*
 * Screen with two tabs, a graph and a report, for expected calving. Initialize reads the entity id
 * as the report id, creates a placeholder card, builds both tab view models, selects the graph tab
 * and initializes it. Later tab switches come through SelectedTabCommand and initialize only the
 * newly chosen tab. The placeholder card lets the chart view model, which expects an entity card,
 * run without a real entity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.ViewModels.Cards;
using ObroMex.Core.ViewModels.ExpectedCalving.Chart;
using ObroMex.Core.ViewModels.Reports;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels.ExpectedCalving
{
    public class ExpectedCalvingViewModel :
        BaseViewModel<InitParams>,
        ITabsContainer<ExpectedCalvingTabs>
    {
        /// <summary>
        /// Must exist before InitTabs, because the chart view model is constructed with it.
        /// </summary>
        private ExpectedCalvingDummyCardVm _dummyCardVm;

        /// <summary>
        /// Must be set before InitTabs, because the report view model receives it at construction.
        /// </summary>
        private int _reportId;
        private Navigation _navigationParam;
        private ExpectedCalvingTabs _selectedTab;
        private MvxAsyncCommand<int> _selectedTabCommand;
        
        public ReportsViewModel ReportsVM { get; set; }
        public ExpectedCalvingChartViewModel ChartViewModel { get; set; }

        public Navigation NavigationParam
        {
            get => _navigationParam;
            set
            {
                // Any change of navigation parameter resets the selection to the graph tab without
                // reinitializing it.
                if (SetProperty(ref _navigationParam, value))
                    SetSelectedTab();
            }
        }

        public ExpectedCalvingTabs SelectedTab
        {
            get => _selectedTab;
            set => SetProperty(ref _selectedTab, value);
        }

        public Dictionary<ExpectedCalvingTabs, IMvxViewModel> Tabs { get; private set; }

        #region Commands

        public MvxAsyncCommand<int> SelectedTabCommand
        {
            get
            {
                // Created once on first access. The int from the view is cast to the enum without
                // a range check, so an unknown id matches no case in InitCurrentTab and nothing is
                // loaded.
                return _selectedTabCommand ?? (_selectedTabCommand = new MvxAsyncCommand<int>(
                           async tabId => { await OnSelectedTabCommand((ExpectedCalvingTabs)tabId); }));
            }
        }

        private ICommand _shareCommand;
        public ICommand ShareCommand
        {
            get
            {
                _shareCommand = _shareCommand ?? new MvxCommand(ShareCommandExecute);
                return _shareCommand;
            }
        }

        #endregion

        #region Commands Methods

        /// <summary>
        /// Tapping the tab that is already selected does nothing, so it never reloads data.
        /// </summary>
        public async Task OnSelectedTabCommand(ExpectedCalvingTabs tabId)
        {
            if (SelectedTab != tabId)
            {
                SelectedTab = tabId;
                await InitCurrentTab().ConfigureAwait(false);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Every activation of the graph tab resets its graph types and refreshes its data again.
        /// Exceptions are logged and not rethrown. The network-error handler is unregistered in
        /// every outcome.
        /// </summary>
        public async Task InitCurrentTab()
        {
            try
            {
                switch (SelectedTab)
                {
                    case ExpectedCalvingTabs.Graph:
                        ChartViewModel.SetPossibleGraphTypes();
                        await ChartViewModel.RefreshChartData(true).ConfigureAwait(false);
                        AppServices.AnalyticBizModelProvider.TrackEvent("expected_calving",
                                                                        "expected_calving_graph_tab_click",
                                                                        "expected_calving_graph");
                        break;
                    case ExpectedCalvingTabs.Report:
                        await ReportsVM.Initialize();
                        AppServices.AnalyticBizModelProvider.TrackEvent("expected_calving",
                                                                        "expected_calving_report_tab_click",
                                                                        "expected_calving_report");
                        break;
                }
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                UnRegisterForNetWorkError();
            }
        }

        public override void OnNavigateTo()
        {
            base.OnNavigateTo();

            // Set on arrival and cleared again in OnNavigateFrom.
            Title = TextSource["ExpectedCalving"];
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Read before InitTabs so that the report view model gets the right id.
            _reportId = NavigationParameter.EntityId;

            _dummyCardVm = new ExpectedCalvingDummyCardVm
            {
                IsFinishingEntity = false,
                FromPresenter = false
            };

            await InitTabs();

            // SelectedTab is assigned directly here rather than through the command, so the tab
            // has to be initialized explicitly on the next line.
            SetSelectedTab();
            await InitCurrentTab();

            ViewModelInitialize = true;
        }

        public Task InitTabs()
        {
            Tabs = new Dictionary<ExpectedCalvingTabs, IMvxViewModel>();

            ChartViewModel = new ExpectedCalvingChartViewModel(_dummyCardVm, null);
            Tabs.AddOrUpdate(ExpectedCalvingTabs.Graph, ChartViewModel);

            ReportsVM = new ReportsViewModel(true) { ReportId = _reportId };
            Tabs.AddOrUpdate(ExpectedCalvingTabs.Report, ReportsVM);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Shares the report regardless of which tab is showing, and requires InitTabs to have
        /// created ReportsVM.
        /// </summary>
        public void ShareCommandExecute()
        {
            ReportsVM.ShareCommand.Execute();
        }

        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();
            Title = string.Empty;
        }

        #endregion

        #region Seters and Getters

        /// <summary>
        /// Always picks the graph tab. NavigationParam's contents are not consulted.
        /// </summary>
        private void SetSelectedTab()
        {
            var tabSelected = ExpectedCalvingTabs.Graph;
            SelectedTab = tabSelected;
        }
        #endregion
    }

    internal class ExpectedCalvingDummyCardVm : IBaseEntityCardViewModel
    {
        public CoreOrientation Orientation { get; set; }

        public bool IsFinishingEntity { get; set; }

        public int EntityId { get; set; }

        public string EntityName { get; }

        public bool IsInMemberTabs => false;

        public string Title { get; set; }

        public ApplicationPlan EntityApplicationPlan { get; set; }

        public EntityTypes EntityType { get; set; }

        public bool FromPresenter { get; set; }

        public Models.Wrappers.CardToolbarWrapper ToolbarViewModel { get; set; }

        public Task CreateEntityCard(int entityId, Navigation navigationParams)
        {
            return Task.CompletedTask;
        }

        public Task GetEntityInfo()
        {
            return Task.CompletedTask;
        }

        public Task InitCurrentTab()
        {
            return Task.CompletedTask;
        }
    }
}
