/*
 * Keeps app-wide shared state for the UI: the current main and menu view models, the current push
 * notification, the chart setting, a keyed store of sort/filter models and the menu icon color.
 * SetMenuItems rebuilds the shared menu collection in place. It resolves the login, business-model
 * and analytics services from the MvvmCross IoC container and picks entries from login flags,
 * repository state, wand availability and dev mode. The MenuIconColor setter copies its value only
 * into the main and menu view models that are already assigned. SetMenuItems does nothing until a
 * caller assigns SharedMenuItems.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Filters;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.AnimalList;
using ObroMex.Core.ViewModels.Chart;
using ObroMex.Core.ViewModels.Dev;
using ObroMex.Core.ViewModels.General;
using ObroMex.Core.ViewModels.Reports;
using ObroMex.Core.ViewModels.Settings;
using ObroMex.Core.ViewModels.SortingGate.SortingReport;
using ObroMex.Core.ViewModels.SortingGate.SortingScheduler;
using MvvmCross;

namespace ObroMex.Core.Repositories
{
    public class AppRepository : IAppRepository
    {
        MainViewModel _mainVm;
        MenuViewModel _menuVm;
        PushNotificationModel _currentPushModel;
        IChartSettingViewModel<BaseSetupModel> _chartSetting;
        ObservableCollection<MenuItemModel> _sharedMenuItems;
        /// <summary>
        /// Created once in the constructor and exposed without a setter, so every caller works on
        /// the same dictionary and changes its entries rather than replacing it.
        /// </summary>
        readonly Dictionary<string, SortFilterModel> _sortFilterCollection;

        /// <summary>
        /// Returned by MenuIconColor until the setter runs.
        /// </summary>
        string _menuIconColor = "#FF000000";

        public AppRepository()
        {
            _sortFilterCollection = new Dictionary<string, SortFilterModel>();
        }

        #region IAppRepository implementation
        public MainViewModel MainVm
        {
            get
            {
                return _mainVm;
            }
            set
            {
                _mainVm = value;
            }
        }

        public MenuViewModel MenuVm
        {
            get
            {
                return _menuVm;
            }
            set
            {
                _menuVm = value;
            }
        }

        public PushNotificationModel CurrentPushModel
        {
            get
            {
                return _currentPushModel;
            }
            set
            {
                _currentPushModel = value;
            }
        }

        public Dictionary<string, SortFilterModel> SortFilterCollection
        {
            get
            {
                return this._sortFilterCollection;
            }
        }

        public IChartSettingViewModel<BaseSetupModel> CurrentChartSetting { get => _chartSetting; set => _chartSetting = value; }

        public ObservableCollection<MenuItemModel> SharedMenuItems { get => _sharedMenuItems; set => _sharedMenuItems = value; }

        /// <summary>
        /// The setter copies the value into MainVm and MenuVm only if they are non-null at that
        /// moment. A view model assigned later does not receive the stored color unless the setter
        /// runs again.
        /// </summary>
        public string MenuIconColor { 
            get => _menuIconColor; 
            set { 
                if(MainVm != null)
                {
                    MainVm.IconColor = value;
                }
                if (MenuVm != null)
                {
                    MenuVm.IconColor = value;
                }
                _menuIconColor = value;
            } 
        }

        /// <summary>
        /// Clears and re-adds the items of the existing SharedMenuItems collection instead of
        /// assigning a new one, so anything bound to that ObservableCollection sees the reset and
        /// each addition. Titles come from textSource by resource key, except the two literal
        /// dev-environment entries. The order of the Add calls is the order of the menu.
        /// </summary>
        public void SetMenuItems(IndexerProvider<string, string> textSource)
        {
            if (SharedMenuItems != null)
            {
                var loginService = Mvx.IoCProvider.Resolve<ILoginService>();
                var bizModelRepository = Mvx.IoCProvider.Resolve<IBizModelRepository>();
                var analyticBizModelProvider = Mvx.IoCProvider.Resolve<IBizModelAnalyticService>();
                // Read before the Clear below. Afterwards only this item's ViewModelType is used
                // to find and re-select the matching new item.
                var vmTypeSelected = this.SharedMenuItems?.FirstOrDefault(i => i.IsSelected);
                SharedMenuItems.Clear();
                string menuColor = "#178B82";
                // A null repository counts as suspended. Reports is then greyed and the sorting
                // entries are left out.
                var isSuspend = bizModelRepository == null || bizModelRepository.IsSuspendMode;                

                if (bizModelRepository != null)
				{
					// Contact Us is added first, and only when the repository exists and the login
					// data has a non-empty ContactUsUrl.
					if (!string.IsNullOrEmpty(loginService?.LoginData?.ContactUsUrl))
					{
                        SharedMenuItems.Add(new MenuItemModel
                        {
                            Title = textSource["Menu_ContactUs"],
                            ViewModelType = typeof(WebPageViewModel),
                            IconName = "contact_us",
                            Color = "#1999D6",
                            Parameters = bizModelRepository.FillUrlParameters(loginService.LoginData.ContactUsUrl, "ContactUs"),
							NavigationAction = () =>
							{
                                // This runs at navigation time, so IsFinishingPackage is read when
                                // the item is used, not when the menu is built.
                                analyticBizModelProvider.TrackView("contact_us", isCoexistEntity: bizModelRepository.IsFinishingPackage);
							}
                        });
                    }
				}
                SharedMenuItems.Add(new MenuItemModel
                {
                    Title = textSource["Menu_Dashboard"],
                    ViewModelType = typeof(DashboardViewModel),
                    IconName = "dashboard",
                    Color = menuColor
                });
                // Reports stays in the menu when suspended, but with the grey from
                // GetColorIfSuspend and IsSuspend set on the item.
                SharedMenuItems.Add(new MenuItemModel
                {
                    Title = textSource["Menu_Reports"],
                    ViewModelType = typeof(ReportsBrowserViewModel),
                    IconName = "reports",
                    Color = GetColorIfSuspend(menuColor, isSuspend),
                    IsSuspend = isSuspend
                });
                SharedMenuItems.Add(
                    new MenuItemModel { Title = textSource["Menu_AnimalList"], ViewModelType = typeof(AnimalListViewModel), IconName = "cow", Color = menuColor });
                SharedMenuItems.Add(new MenuItemModel { Title = textSource["Menu_GroupList"], ViewModelType = typeof(GroupListViewModel), IconName = "group", Color = menuColor });
                // Branch List appears only when the repository reports a finishing package.
                if (bizModelRepository != null && bizModelRepository.HasFinishingPackage)
                {
                    SharedMenuItems.Add(new MenuItemModel { Title = textSource["Menu_BranchList"], ViewModelType = typeof(BranchListViewModel), IconName = "farm", Color = menuColor });
                }
                SharedMenuItems.Add(new MenuItemModel { Title = textSource["CulledAnimalList"], ViewModelType = typeof(CulledListViewModel), IconName = "culling", Color = menuColor });

                // Sorting Report and Sorting Scheduler need sorting enabled in the login data and
                // a non-suspended state. They are added together or not at all.
                if (loginService?.LoginData != null && loginService.LoginData.IsSortingEnabled && !isSuspend)
                {
                    SharedMenuItems.Add(new MenuItemModel { Title = textSource["Menu_SortingReport"], ViewModelType = typeof(SortingReportViewModel), IconName = "sorting", Color = menuColor});
                    SharedMenuItems.Add(new MenuItemModel { Title = textSource["Menu_SortingScheduler"], ViewModelType = typeof (SortingSchedulerViewModel), IconName = "calendar", Color = menuColor});
                }

                if (loginService?.LoginData != null && loginService.LoginData.IsLedOperationEnabled)
                {
                    SharedMenuItems.Add(new MenuItemModel { Title = textSource["Menu_LedReport"], ViewModelType = typeof(ViewModels.LedLightning.Reports.LedLightningReportViewModel), IconName = "led_lightning", Color = menuColor});
                }

                // Needs login data, a wand service reporting availability and a user who is not
                // view-only. Because && short-circuits, IWandService is resolved only when
                // LoginData is non-null.
                var canShowWand = loginService?.LoginData != null &&
                                  Mvx.IoCProvider.Resolve<IWandService>().IsWandAvailable &&
                                  !loginService.IsViewOnlyUser;
                // && binds tighter than ||, so this reads (LED enabled and an LED task available)
                // or canShowWand. With LED disabled but a wand available, both Wand and Working
                // List are added. With LED tasks available but no wand, only Working List is
                // added.
                if (loginService?.LoginData != null && loginService.LoginData.IsLedOperationEnabled && (bizModelRepository?.IsLedTaskAvailableForUser() ?? false) || canShowWand)
                {
                    if(canShowWand)
                    {
                        SharedMenuItems.Add(new MenuItemModel
                        {
                            Title = textSource["Menu_Wand"],
                            ViewModelType = typeof(ViewModels.Wand.WandResultReportViewModel),
                            IconName = "wand",
                            Color = menuColor
                        });
                    }
                    SharedMenuItems.Add(
                        new MenuItemModel
                        {
                            Title = textSource["Menu_WorkingList"],
                            ViewModelType = typeof(ViewModels.WorkingList.MainWorkingListViewModel),
                            IconName = "working_list",
                            Color = menuColor
                        });
                }

                // Settings, About and Log Out are added on every rebuild, after all the
                // conditional entries.
                SharedMenuItems.Add(new MenuItemModel { Title = textSource["Menu_Settings"], ViewModelType = typeof(MainSettingsViewModel), IconName = "settings", Color = menuColor });
                SharedMenuItems.Add(new MenuItemModel { Title = textSource["Menu_About"], ViewModelType = typeof(ViewModels.About.AboutViewModel), IconName = "about", Color = menuColor });
                SharedMenuItems.Add(new MenuItemModel { Title = textSource["Menu_LogOut"], ViewModelType = typeof(ViewModels.Account.LoginViewModel), IconName = "logout", Color = menuColor });

                // The two dev checks are independent: Resources depends on AppConsts.IsDevMode,
                // while the two literal entries depend on the login environment being Dev.
                if (AppConsts.IsDevMode())
                {
                    SharedMenuItems.Add(new MenuItemModel { Title = textSource["Menu_Resources"], ViewModelType = typeof(ResourcesViewModel), IconName = "menu", Color = menuColor });
                
                }
				if (loginService?.LoginData != null && loginService.AppEnvironment == EnvironmentMode.Dev)
				{
                    SharedMenuItems.Add(
                        new MenuItemModel
                        {
                            Title = "Analytics Presenter",
                            ViewModelType = typeof(ViewModels.Setup.AnalyticPresenterViewModel),
                            IconName = "menu",
                            Color = menuColor
                        });
                    SharedMenuItems.Add(
                        new MenuItemModel
                        {
                            Title = "Psuedo Localization",
                            ViewModelType = typeof(ViewModels.Setup.PsuedoLocalizationViewModel),
                            IconName = "comment",
                            Color = menuColor
                        });
                }

                // Every item here is a new instance, so the last one is the only item with
                // IsLastItem set.
                if (SharedMenuItems.Any())
                {
                    SharedMenuItems[SharedMenuItems.Count - 1].IsLastItem = true;
                    // If nothing was selected before, vmTypeSelected is null and the comparison is
                    // against null. If the previously selected type is no longer in the menu, no
                    // item is selected.
                    var item = SharedMenuItems.FirstOrDefault(i => i.ViewModelType == vmTypeSelected?.ViewModelType);
                    if(item != null)
                    {
                        item.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the given color unchanged when not suspended, otherwise a fixed grey.
        /// </summary>
        private string GetColorIfSuspend(string color, bool isSuspend)
		{
            if(!isSuspend)
			{
                return color;
			}
            return "#999FA1A1";
		}
        #endregion
    }
}
