/*
 * Hosts the app's main shell. On creation it registers itself with the app repository, binds the
 * menu to the repository's shared menu collection and initialises the application context. On
 * first appearance it opens the dashboard and then any pending push notification. Menu taps,
 * search-box entity picks and push notifications each become navigation calls, and the left menu's
 * IsSelected flags are kept in step with the target view model type. It also listens for
 * LED-operation activation changes from the cache service, re-reads the server configuration and
 * rebuilds the menu on the main thread when the enabled flag differs.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Infra;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using ObroMex.Core.ViewModels.About;
using ObroMex.Core.ViewModels.Account;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Core.ViewModels.Cards.BranchCard;
using ObroMex.Core.ViewModels.Cards;
using ObroMex.Core.ViewModels.Cards.GroupCard;
using ObroMex.Core.Interfaces;
using ObroMex.Core.ViewModels.General;
using ObroMex.Core.ViewModels.WorkingList;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.System.Login;
using ObroMex.Core.Models.Search;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels
{
    /// <summary>
    /// Main view model.
    /// </summary>
    public class MainViewModel : BaseViewModel<InitParams>
    {
        private string _iconColor = "#FF000000";
        /// <summary>
        /// Set to true only when the dashboard navigation in ViewAppeared reports success; while it
        /// is false, every appearance retries that navigation.
        /// </summary>
        private bool _alreadyNavigate;
        private ICommand _selectMenuItemCommand;
        private ICommand _selectedEntityCommand;
        private MvxCommand _closeSideBarCommand;
        private ICommand _navigateFromPushCommand;

        public override async void ViewCreated()
        {
            try
            {
                base.ViewCreated();
                Title = FarmName;
                IsLoading = true;
                // Registered so other view models, such as MenuViewModel, can reach this
                // instance's SelectMenuItemCommand.
                AppServices.AppRepository.MainVm = this;
                // Makes sure a shared collection exists before SetMenuItems runs. When one already
                // exists it is reused rather than replaced, so views bound to it keep the same
                // instance.
                if (AppServices.AppRepository.SharedMenuItems == null)
                {
                    MenuItems = new ObservableCollection<MenuItemModel>();
                    AppServices.AppRepository.SharedMenuItems = MenuItems;
                }
                else
                {
                    MenuItems = AppServices.AppRepository.SharedMenuItems;
                }

                AppServices.AppRepository.SetMenuItems(TextSource);

                
                await AppServices.ApplicationContextService.Init();
                // Removing before adding keeps a single subscription if ViewCreated runs more than
                // once on the same instance.
                AppServices.CacheService.LedOperationActivationChanged -= OnLedOperationActivationChanged;
                AppServices.CacheService.LedOperationActivationChanged += OnLedOperationActivationChanged;

    
            }
            finally
            {
                // Cleared in finally so the loading indicator ends even if Init throws.
                IsLoading = false;
            }
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            if(!_alreadyNavigate)
            {
                Type fistViewModel = typeof(DashboardViewModel);
                // The result of NavigateToView decides whether this block runs again on the next
                // ViewAppeared.
                _alreadyNavigate = await AppServices.NavigationService.NavigateToView<InitParams>(fistViewModel, new InitParams());

                //set selected left menu according to the first view model initisalize
                SetLeftMenuSelected(fistViewModel);

                // Runs after the dashboard is opened so a pending push card lands on top of it;
                // with no pending push the command returns at once.
                NavigateFromPushCommand.Execute(null);
            }
        }

        /// <summary>
        /// Backed by the repository rather than a field. MenuViewModel reads and writes the same
        /// SharedMenuItems, so both view models expose one collection.
        /// </summary>
        public ObservableCollection<MenuItemModel> MenuItems
        {
            get
            { 
                return AppServices.AppRepository.SharedMenuItems;
            }
            set
            {
                AppServices.AppRepository.SharedMenuItems = value;
                RaisePropertyChanged(nameof(MenuItems));
            }
        }

        /// <summary>
        /// Outside dev mode this is an empty string, so no server address is shown.
        /// </summary>
        public string BaseUrl
        {
            get
            {
                //if configuration is dev mode true we will show the base url that user attemp to login
                if (AppConsts.IsDevMode())
                    return AppServices.LoginService.BaseUrl;
                return "";
            }
        }

        public string IconColor
        {
            get { return _iconColor; }
            set { SetProperty(ref _iconColor, value); }
        }


        public ICommand SelectMenuItemCommand
        {
            get
            {
                _selectMenuItemCommand = _selectMenuItemCommand ?? new MvxAsyncCommand<MenuItemModel>(OnSelectedMenuItmeCommand);
                return _selectMenuItemCommand;
            }
        }

        public ICommand SelectedEntityCommand
        {
            get
            {
                _selectedEntityCommand = _selectedEntityCommand ?? new MvxAsyncCommand<SearchEntity>(OnSelectedEntityCommand);
                return _selectedEntityCommand;
            }
        }

        public MvxCommand CloseSideBarCommand
        {
            get
            {
                _closeSideBarCommand = _closeSideBarCommand ?? new MvxCommand(CloseSideBarMenu);
                return _closeSideBarCommand;
            }
        }

        public string FarmName
        {
            get
            {
                // Empty string when there is no login service, no login data or no farm name.
                return AppServices.LoginService?.LoginData?.FarmName ?? "";
            }
        }
        private void CloseSideBarMenu()
        {
            AppServices.ApplicationProvider.CloseSideBarMenu();
        }
        /// <summary>
        /// Handles a tap on a menu item. It closes the side bar, blocks suspended items in suspend
        /// mode, and records analytics for logout and contact-us. It then navigates to the item's
        /// view model type and runs its NavigationAction.
        /// </summary>
        private async Task OnSelectedMenuItmeCommand(MenuItemModel item)
        {
            if (item == null)
                return;
            
            CloseSideBarMenu();

            // An item flagged IsSuspend is blocked only while the business model is in suspend
            // mode; otherwise it navigates normally.
            if (AppServices.BizModelRepository.IsSuspendMode && item.IsSuspend)
            {
                AppServices.BizModelRepository.ShowSuspendModeMessage();
                return;
            }

            //if the user try too logout we need to clean the properties and go to login page
            if(item.ViewModelType == typeof(LoginViewModel))
            {
                    // Logout does not return early: after logging out, the item's LoginViewModel
                    // type still goes through the navigation block below.
                    AppServices.AnalyticBizModelProvider.TrackEvent("logout", string.Empty, AppServices.BizModelRepository.IsFinishingPackage);
                    await AppServices.LoginService.Logout(true);
            }
            //if the user try to go to contact us we log the action 
            else if (item.ViewModelType == typeof(WebPageViewModel))
            {
                AppServices.AnalyticProvider.TrackEvent($"outbound_link", "click", "contact_us");
            }
            //navigation selected page
            if (item.ViewModelType != null)
            {
                SetLeftMenuSelected(item.ViewModelType);

                // Only null or string parameters lead to navigation. Any other parameter type
                // skips NavigateToView, yet the menu selection above and NavigationAction below
                // still run.
                if (item.Parameters == null)
                {
                    await AppServices.NavigationService.NavigateToView<InitParams>(item.ViewModelType, new InitParams());
                }
                else
                {
                    if (item.Parameters is string stringParams)
                        await AppServices.NavigationService.NavigateToView<string>(item.ViewModelType, stringParams);
                }

                item.NavigationAction?.Invoke();
            }

        }

        public async Task CloseMainViewModel()
        {
            await AppServices.NavigationService.CloseViewModel(this);
        }
		

        /// <summary>
        /// Marks exactly the items whose ViewModelType equals the given type as selected and clears
        /// all others; if no item matches, every item ends up unselected. AboutViewModel returns
        /// early, leaving the previous selection as it was.
        /// </summary>
        private void SetLeftMenuSelected(Type viewModelType)
        {
            //about port is part of the beginning
            if (viewModelType == typeof(AboutViewModel))
                return;

            foreach (var item in MenuItems)
            {
                if (item.ViewModelType == viewModelType)
                    item.IsSelected = true;
                else
                    item.IsSelected = false;
            }
        }

        public ICommand NavigateFromPushCommand
        {
            get
            {
                _navigateFromPushCommand = _navigateFromPushCommand ?? new MvxAsyncCommand(OnNavigateFromPushCommand);
                return _navigateFromPushCommand;
            }
        }

        /// <summary>
        /// Opens the cow or group card for the pending push model. NavigationParams is chosen by
        /// alert type so the card starts on the matching graph; alert types outside the switch keep
        /// the default InitParams.
        /// </summary>
        private async Task OnNavigateFromPushCommand()
        {
            if (AppServices.AppRepository.CurrentPushModel == null)
                return;

            AppServices?.ApplicationProvider?.CloseSideBarMenu();

            //load config card according to alert type
            var initParams = new InitParams();
            // The push is read once here. It is cleared at the end whether or not a card was
            // opened, so each push is handled at most once.
            var pushModel = AppServices.AppRepository.CurrentPushModel;
            switch (pushModel.PushAlertType)
            {
                case PushNotificationAlertType.FinishingHealthReport:
                case PushNotificationAlertType.PreCalving:
                case PushNotificationAlertType.PostCalving:
                case PushNotificationAlertType.Distress:
                case PushNotificationAlertType.NewCowInHealth:
                    initParams.NavigationParams = Navigation.CowCardHealthGraph;
                    break;
                case PushNotificationAlertType.NewCowInHeat:
                    initParams.NavigationParams = Navigation.CowCardHeatGraph;
                    break;
                case PushNotificationAlertType.GroupRoutine:
                    initParams.NavigationParams = Navigation.GroupRoutineRuminationGraph;
                    break;
            }

            //load Group or Cow card according to the result data
            //group
            if (pushModel.GroupId != null && pushModel.PushAlertType == PushNotificationAlertType.GroupRoutine)
            {
                // The group card is used only for GroupRoutine alerts that carry a GroupId. A
                // GroupRoutine alert without a GroupId but with CowId 17 falls to the cow branch,
                // opening cow 17 with GroupRoutineRuminationGraph params.
                initParams.EntityId = (int)pushModel.GroupId;
                await AppServices.NavigationService.NavigateToView<GroupCardViewModel, InitParams>(initParams);
            }
            //Cow
            else if (pushModel.CowId != null)
            {
                initParams.EntityId = (int)pushModel.CowId;
                await AppServices.NavigationService.NavigateToView<CowCardViewModel, InitParams>(initParams);
            }

            //clear current push
            AppServices.AppRepository.CurrentPushModel = null;
        }

        /// <summary>
        /// When user select entity from search box, we will navigate to entity card
        /// Cow card, group card or branch card according to entity type
        /// Male, young stock or tag will navigate to cow card
        /// The init params will be the entity Id only
        /// </summary>
        private async Task OnSelectedEntityCommand(SearchEntity entity)
        {
            // An EntityId of 0 is treated as no selection.
            if (entity== null || entity.EntityId == 0 )
                return;

            var initParams = new InitParams
            {
                EntityId = entity.EntityId
            };

            // Entity types not listed here lead to no navigation.
            switch (entity.EntityType)
            {
                case EntityTypes.Cow:
                case EntityTypes.Male:
                case EntityTypes.YoungStock:
                case EntityTypes.Tag:
                    await AppServices.NavigationService.NavigateToView<CowCardViewModel, InitParams>(initParams);
                    break;
                case EntityTypes.Group:
                    await AppServices.NavigationService.NavigateToView<GroupCardViewModel, InitParams>(initParams);
                    break;
                case EntityTypes.Branch:
                    await AppServices.NavigationService.NavigateToView<BranchCardViewModel, InitParams>(initParams);
                    break;
            }

        }

        /// <summary>
        /// Fetches the configuration before checking login data, so if a logout happens during the
        /// request the result is discarded.
        /// </summary>
        private async void OnLedOperationActivationChanged()
        {

            //call server caching for new configuration
            var webResult = await AppServices.DataService.GetConfiguration();


            if (AppServices?.LoginService?.LoginData == null)
            {
                return;
            }

            //whan configuration hasn't end in fail
            if (webResult.SucessWithData)
            {
                // Acts only when the server's enabled flag differs from the stored one.
                if (webResult.Data.IsLedOperationEnabled != AppServices.LoginService.LoginData.IsLedOperationEnabled)
                {
                    AppServices.LoginService.LoginData.IsLedOperationSupported = webResult.Data.IsLedOperationSupported;
                    // The stored flag is the server flag narrowed by local rules. For example, a
                    // server that reports enabled and supported still gives false for an
                    // ExternalUser farm role, and also in suspend mode.
                    AppServices.LoginService.LoginData.IsLedOperationEnabled = AppServices.LoginService.LoginData.IsLedOperationSupported
                        && webResult.Data.IsLedOperationEnabled
                        && AppServices.LoginService.LoginData.User.FarmRole != FarmRole.ExternalUser &&
                        !AppServices.BizModelRepository.IsSuspendMode;

                    // SetMenuItems is run through the main-thread dispatcher because this handler
                    // resumes after an awaited request; if no dispatcher resolves, the menu is not
                    // rebuilt.
                    var mainThreadDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
                    if (mainThreadDispatcher != null)
                    {
                        await mainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
                        {
                            // we update the menu items only when there is a change in the activation
                            AppServices?.AppRepository?.SetMenuItems(TextSource);
                        }, true);
                    }
                }

            }
        }
    }

}
