/*
 * Builds the top-level settings menu and routes taps on its rows. The rows are rebuilt on every
 * ViewAppearing, so values changed on the language or LED pages show when the user comes back.
 * Which rows appear depends on the login data, the farm mode, the application bundle and
 * development flags. A tap either navigates to another view model, opens a browser, or, for the
 * development role row, cycles the user's farm role in place.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Settings;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.Models.System.Login;
using ObroMex.Core.Models.Wrappers;
using MvvmCross.Commands;
using ObroMex.Core.ViewModels.GroupRoutineEvents;
using System.Collections.Generic;

namespace ObroMex.Core.ViewModels.Settings
{
    public class MainSettingsViewModel : BaseViewModel<InitParams>, ISettingsSetup
    {
        private ICommand _selectMenuItemCommand;

        private SettingsToolbarWrapper _settingsToolBarViewModel;
        private ObservableCollection<SettingsItemModel> _settingsMenuItems;
		
        /// <summary>
        /// Created once on first access and reused; each tap runs OnSelectedSettingsItemCommand
        /// with the tapped row.
        /// </summary>
        public ICommand SelectMenuItemCommand =>
            _selectMenuItemCommand = _selectMenuItemCommand ?? new MvxAsyncCommand<SettingsItemModel>(OnSelectedSettingsItemCommand);

        #region Properties

        public SettingsToolbarWrapper SettingsToolBarViewModel
        {
            get => _settingsToolBarViewModel;
            set => SetProperty(ref _settingsToolBarViewModel, value);
        }

        public ObservableCollection<SettingsItemModel> SettingsMenuItems
        {
            get => _settingsMenuItems;
            set => SetProperty(ref _settingsMenuItems, value);
        }

        #endregion
        /// <summary>
        /// The title is left empty here and is filled from TextSource in ViewAppearing.
        /// </summary>
        public MainSettingsViewModel()
        {
            SettingsToolBarViewModel = new SettingsToolbarWrapper(this, "", true, null);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            SettingsToolBarViewModel.SettingsTitle = TextSource["Menu_Settings"];
            InitSettingItems();
            AppServices.AnalyticBizModelProvider.TrackView("settings");
        }

        private void InitSettingItems()
        {
            // A new collection replaces the old one instead of being cleared, so the view learns
            // of the change through the SettingsMenuItems property change.
            SettingsMenuItems = new ObservableCollection<SettingsItemModel>();
            SettingsMenuItems.Add(new SettingsItemModel
            {
                Title = TextSource["Language"],
                SettingsType = SettingsType.Language,
                SecondaryInfoTitle = AppServices.LocalizationService.GetCurrentLanguageCodeTranslation()
            });
            // The LED row needs LoginData to be present and LED support to be reported. In suspend
            // mode the row is still shown but with IsEnabled false, so taps on it are ignored in
            // OnSelectedSettingsItemCommand.
            if (AppServices.LoginService.LoginData?.IsLedOperationSupported == true)
            {
                SettingsMenuItems.Add(new SettingsItemModel
                {
                    Title = TextSource["MenuItemLedSetting"],
                    SettingsType = SettingsType.LedOperation,
                    SecondaryInfoTitle = AppServices.LoginService.LoginData.IsLedOperationEnabled ? TextSource["General_Enabled"] : TextSource["General_Disabled"],
                    IsEnabled = !AppServices.BizModelRepository.IsSuspendMode
                });
            }

            // Shown only when both conditions hold: the farm mode is SolutionAdvice and the bundle
            // is Premium.
            if (AppServices.LoginService.FarmModePlan == Models.Enums.FarmMode.SolutionAdvice
                && AppServices.LoginService.LoginData.BizModeParameters.ApplicationBundle == ApplicationPlan.Premium)
            {
                SettingsMenuItems.Add(new SettingsItemModel
                {
                    Title = TextSource["GroupsRoutineEvents_SettingsTitle"],
                    SettingsType = SettingsType.GroupsRoutineEvents
                });
            }

            SettingsMenuItems.Add(new SettingsItemModel
            {
                Title = TextSource["RegulatoryInformation_SettingsTitle"],
                SettingsType = SettingsType.RegulatoryInformation
            });
            SettingsMenuItems.Add(new SettingsItemModel
            {
                Title = TextSource["DataSharing_Title"],
                SettingsType = SettingsType.DataSharing
            });

            // The two development rows use separate checks: this one uses AppConsts.IsDevMode, and
            // the next one uses the login service's environment.
            if (AppConsts.IsDevMode())
            {
                SettingsMenuItems.Add(new SettingsItemModel
                {
                    Title = "View Only User",
                    SettingsType = SettingsType.UserFarmRole,
                    SecondaryInfoTitle = AppServices.LoginService.LoginData.User.FarmRole.ToString()
                });
            }

            if (AppServices.LoginService.AppEnvironment == EnvironmentMode.Dev)
            {
                SettingsMenuItems.Add(new SettingsItemModel
                {
                    Title = "Dialog Tester Runner",
                    SettingsType = SettingsType.DialogTesterRunner
                });
            }
        }

        private async Task OnSelectedSettingsItemCommand(SettingsItemModel item)
        {
            if (!item.IsEnabled) //disabled item
            {
                return;
            }

            switch (item.SettingsType)
            {
                case SettingsType.Language:
                    // The current user language code is the parameter LanguageSettingsViewModel
                    // uses to preselect its row.
                    await AppServices.NavigationService.NavigateToView<LanguageSettingsViewModel, string>(AppServices.LocalizationService.UserLanguageCode);
                    break;
                case SettingsType.LedOperation:
                    // View-only users get no response here, even though the row is enabled.
                    if (!IsViewOnlyUser)
                    {
                        // The settings title is passed on and becomes the LED page's toolbar
                        // title.
                        await AppServices.NavigationService.NavigateToView<LedSettingsViewModel, InitParams>(new InitParams { StringValue = SettingsToolBarViewModel.SettingsTitle });
                    }
                    break;
                case SettingsType.GroupsRoutineEvents:
                    await AppServices.NavigationService.NavigateToView<GroupRoutineEventsListViewModel, InitParams>(new InitParams { StringValue = item.Title });
                    break;
                case SettingsType.RegulatoryInformation:
                    // No navigation happens here; the regulatory page opens in the platform's
                    // browser.
                    var link = AppConsts.Url.GetRegulatoryInformationLink();
                    AppServices.ApplicationProvider.OpenWebBrowser(link);
                    break;
                case SettingsType.DataSharing:
                    await AppServices.NavigationService.NavigateToView<DataSharingLogInViewModel, InitParams>(null);
                    break;
                case SettingsType.UserFarmRole:
                    ChangeUserRole(item);
                    return;
                case SettingsType.DialogTesterRunner:
                    await AppServices.NavigationService.NavigateToView<DialogTesterRunnerViewModel, InitParams>(null);
                    break;
                default:
                    // Types without a case are only logged.
                    AppServices.LogService.LogInfoAndBreak($"Missing SettingsType {item.SettingsType}");
                    break;
            }
        }

        /// <summary>
        /// Advances the user's farm role one step through the fixed order Admin, Farmer,
        /// FarmManager, SuperUser, ExternalUser, wrapping to Admin after the last. For example,
        /// ExternalUser has index 4, which equals Count - 1, so the role becomes Admin. A role not
        /// in the list gives IndexOf -1, so index 0, Admin, is chosen in that case too.
        /// </summary>
        private void ChangeUserRole(SettingsItemModel item)
        {
            List<FarmRole> farmRoles = new List<FarmRole>()
            {
                FarmRole.Admin,
                FarmRole.Farmer,
                FarmRole.FarmManager,
                FarmRole.SuperUser,
                FarmRole.ExternalUser
            };
            var currentIndex = farmRoles.IndexOf(AppServices.LoginService.LoginData.User.FarmRole);
            if (currentIndex == farmRoles.Count - 1)
            {
                AppServices.LoginService.LoginData.User.FarmRole = farmRoles[0];
            }
            else
            {
                AppServices.LoginService.LoginData.User.FarmRole = farmRoles[currentIndex + 1];
            }
            // The row's secondary text is set directly, without rebuilding the menu.
            item.SecondaryInfoTitle = AppServices.LoginService.LoginData.User.FarmRole.ToString();
        }
    }
}
