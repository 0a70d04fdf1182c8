/*
 * Builds the tab container for working lists. It creates the Led tab and the Wand tab when the
 * login data, the business model repository and the wand service allow them, initializes both at
 * once, and waits for both to finish. Tabs maps each tab type to its view model, and the title
 * follows the selected tab through IWorkingListViewModel.ViewTitle. InitializationCompleted is
 * raised only after InitTabs has filled Tabs and set the title.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

using ObroMex.Core.Enums;
using ObroMex.Core.Models;
using ObroMex.Core.ViewModels.WorkingList.Interfaces;
using ObroMex.Core.Models.WorkingList.Wrappers;
using ObroMex.Core.Models.Infra;

using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Linq;
using ObroMex.Core.Interfaces;

namespace ObroMex.Core.ViewModels.WorkingList
{
    public class MainWorkingListViewModel : BaseViewModel<InitParams>, ITabsContainer<WorkingListType>
    {
        #region Variables

        /// <summary>
        /// Updated only by OnSelectedTabCommand; InitTabs does not set it.
        /// </summary>
        private WorkingListType _selectedTab;
        private bool _showTabsControl;
        private bool _initializationCompleted;
        
        private MvxAsyncCommand<int> _selectedTabCommand;

        #endregion

        #region Properties
        public LedWorkingListViewModel LedWorkingListViewModel { get; set; }
        public WorkingListMainViewModel WorkingListViewModel { get; set; }

        public Dictionary<WorkingListType, IMvxViewModel> Tabs { get; private set; }

        public WorkingListType SelectedTab 
        {
            get { return _selectedTab; }
            set
            {
                SetProperty(ref _selectedTab, value);
            }
        }
        public bool ShowTabsControl
        {
            get { return _showTabsControl; }
            set { SetProperty(ref _showTabsControl, value); }
        }
        public bool InitializationCompleted
        {
            get { return _initializationCompleted; }
            set { SetProperty(ref _initializationCompleted, value); }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Created once. The int from the view is cast to WorkingListType, so it must be a value of
        /// that enum that is also a key in Tabs.
        /// </summary>
        public MvxAsyncCommand<int> SelectedTabCommand
        {
            get
            {
                _selectedTabCommand = _selectedTabCommand ?? new MvxAsyncCommand<int>(async (int tabId) =>
                {
                    await OnSelectedTabCommand((WorkingListType)tabId);
                });

                return _selectedTabCommand;
            }
        }
        #endregion

        #region MvxViewModel

        public override async Task Initialize()
        {
            await base.Initialize();

            // Tracks the view for analytics before the tabs are built.
            AppServices.AnalyticBizModelProvider.TrackView("working_list", AppServices.BizModelRepository.IsFinishingPackage);

            await InitTabs();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes tab logic
        /// </summary>
        /// <returns></returns>
        public async Task InitTabs()
        {
            // Cleared first, so a call that adds no tab leaves the title empty.
            Title = string.Empty;

            // A new dictionary is made on each call, so earlier tab view models are dropped from
            // Tabs.
            Tabs = new Dictionary<WorkingListType, IMvxViewModel>();

            // View-only users never get the wand tab, whatever the wand service reports.
            var wandIsAvailable = Mvx.IoCProvider.Resolve<IWandService>().IsWandAvailable && !AppServices.LoginService.IsViewOnlyUser;

            Task wandTask;
            Task ledTask;

            if (AppServices?.LoginService?.LoginData != null && AppServices.LoginService.LoginData.IsLedOperationEnabled && Mvx.IoCProvider.Resolve<IBizModelRepository>().IsLedTaskAvailableForUser())
            {
                LedWorkingListViewModel = new LedWorkingListViewModel();
                // Started without awaiting so both tabs initialize concurrently; the completed
                // tasks in the else branches let WhenAll wait on whichever tabs were added.
                ledTask = LedWorkingListViewModel.Initialize();
                Tabs.Add(WorkingListType.Led, LedWorkingListViewModel);
            }
            else
            {
                ledTask = Task.CompletedTask;
            }

            if (wandIsAvailable)
            {
                WorkingListViewModel = new WorkingListMainViewModel();
                wandTask = WorkingListViewModel.Initialize();
                Tabs.Add(WorkingListType.Wand, WorkingListViewModel);
            }
            else
            {
                wandTask = Task.CompletedTask;
            }

            //Wait for all tabs to initialize
            await Task.WhenAll(wandTask, ledTask);

            // The tab control is shown only when both tabs exist.
            ShowTabsControl = Tabs.Count > 1;
            // The title stays empty if neither tab was added, because Tabs would be empty. The light tab,
            // when present, is always added first and so gives the title.
            if (Tabs.FirstOrDefault().Value is IWorkingListViewModel firstTab)
            {
                Title = firstTab.ViewTitle;
            }

            InitializationCompleted = true;
        }

        /// <summary>
        /// Event handler for selected tab command
        /// </summary>
        /// <param name="tabId">tabId</param>
        /// <returns></returns>
        public Task OnSelectedTabCommand(WorkingListType tabId)
        {
            SelectedTab = tabId;
            // Indexing throws if tabId was not added in InitTabs.
            if (Tabs[tabId] is IWorkingListViewModel workingListTab)
            {
                Title = workingListTab.ViewTitle;
            }

            // The work is synchronous, so an already completed task is returned.
            return Task.FromResult(0);
        }
        #endregion
    }
}
