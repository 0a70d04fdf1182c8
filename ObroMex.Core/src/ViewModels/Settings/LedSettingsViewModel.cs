/*
 * Edits the global on/off LED operation setting. Initialize copies the current flag from the login
 * data and builds a toolbar titled with InitParams.StringValue, whose right button saves. Saving
 * an unchanged value only closes the view. A changed value is tracked in analytics and sent to the
 * server; on success the login data is updated, the menu items are rebuilt on the main thread and
 * the view closes.
 */
using System.Threading.Tasks;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Led;
using ObroMex.Core.Models.Wrappers;
using MvvmCross;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Base;

namespace ObroMex.Core.ViewModels.Settings
{
    public class LedSettingsViewModel : BaseViewModel<InitParams>, ISettingsSetup
    {
        private SettingsToolbarWrapper _settingsToolBarViewModel;
        private bool _ledEnable;
        private ICommand _rightButton;
        public SettingsToolbarWrapper SettingsToolBarViewModel
        {
            get => _settingsToolBarViewModel;
            set => SetProperty(ref _settingsToolBarViewModel, value);
        }

        public bool LedEnable
        {
            get => _ledEnable;
            set => SetProperty(ref _ledEnable, value);
        }
        public ICommand RightButton =>
            _rightButton = _rightButton ?? new MvxAsyncCommand(OnSaveCommand);
        public override async Task Initialize()
        {
            await base.Initialize();
            LedEnable = AppServices.LoginService.LoginData.IsLedOperationEnabled;
            SettingsToolBarViewModel = new SettingsToolbarWrapper(this, NavigationParameter.StringValue, false, RightButton);
        }
        private async Task OnSaveCommand()
        {
            // Compared with the login data flag, which changes only after the server accepts a new
            // value, so a failed save can be retried with the same toggle.
            if (LedEnable != AppServices.LoginService.LoginData.IsLedOperationEnabled)
            {
                string ledEnabled = LedEnable ? "turned_on" : "turned_off";
                AppServices.AnalyticBizModelProvider.TrackEvent("led_lightning", "eSense_v2_leds_global", ledEnabled);
                await SetLedLightningActive();
            }
            else
            {
                await AppServices.NavigationService.CloseViewModel(this);
            }
        }
        private async Task SetLedLightningActive()
        {
            LedOperationActivationModel statusModel = new LedOperationActivationModel()
            {
                IsEnabled = LedEnable
            };

            var serverResult = await AppServices.DataService.SetGlobalLedOperationStatus(statusModel);

            // On error the login data keeps its old value and the view stays open.
            if (serverResult.HasError)
            {
                AppServices.NotifyUserProvider.ShowError(TextSource["General_Failed"], TextSource["General_InternalServerError"]);
            }
            else
            {
                AppServices.LoginService.LoginData.IsLedOperationEnabled = LedEnable;

                // The menu rebuild is dispatched to the main thread and runs alongside closing the
                // view, and WhenAll waits for both to finish.
                var task1 = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(() =>
                {
                    AppServices.AppRepository.SetMenuItems(TextSource);
                });
                var task2 = AppServices.NavigationService.CloseViewModel(this);

                await Task.WhenAll(task1, task2);
            }
        }
    }
}
