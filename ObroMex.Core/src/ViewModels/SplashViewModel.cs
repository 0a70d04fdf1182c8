/*
 * Startup screen that shows farm-mode artwork and the app name and version, then decides where to
 * go next and navigates there. ViewCreated waits for the login service to initialise. A logged-in
 * user goes through Refresh, which logs in again and checks trial status and server and client
 * versions; anyone else waits two seconds before going to login. Each path only stores a
 * navigation function in _navigateAction, which NavigationFromResult then runs, and both targets
 * close the splash after navigating.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.System.About;
using ObroMex.Core.Models.System.Login;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.ViewModels.Account;

namespace ObroMex.Core.ViewModels
{
    public class SplashViewModel : BaseViewModel<InitParams>
    {
        /// <summary>
        /// Null until a path picks a target. When it stays null, as after the no-network return or
        /// the server-version dialog in Refresh, no navigation happens from here.
        /// </summary>
        private Func<Task> _navigateAction;
        private string _imgBackground;
        public string ImgBackground
        {
            get { return _imgBackground; }
            set { SetProperty(ref _imgBackground, value); }
        }
        private string _farmModeName;
        public string FarmModeName
        {
            get { return _farmModeName; }
            set { SetProperty(ref _farmModeName, value); }
        }
        private string _appName;
        public string AppName
        {
            get { return _appName; }
            set { SetProperty(ref _appName, value); }
        }

        private string _appVersion;
        public string AppVersion
        {
            get { return _appVersion; }
            set { SetProperty(ref _appVersion, value); }
        }
        
        public override async void ViewCreated()
        {
            try
            {
                base.ViewCreated();
                // Waits for the login service's startup work before FarmModePlan and
                // IsUserLoggedIn are read; ConfigureAwait(false) means the rest may run off the UI
                // thread.
                await AppServices.LoginService.AsyncInitializer.ConfigureAwait(false);

                // Farm modes other than Dairy and Beef leave ImgBackground unset.
                switch (AppServices.LoginService.FarmModePlan)
                {
                    case FarmMode.Dairy:
                        ImgBackground = "dairy_cover";
                        break;
                    case FarmMode.Beef:
                        ImgBackground = "beef_cover";
                        break;
                }

                FarmModeName = TextSource["FarmMode"];
                AppName = AppServices.DeviceProvider?.GetAppName();
                AppVersion = AppServices.DeviceProvider?.GetAppVarsion();
                


                if (AppServices.LoginService.IsUserLoggedIn)
                {
                    await Refresh().ConfigureAwait(false);
                }
                else
                {
                    await Task.Delay(2000).ConfigureAwait(false);    // simulate start up screen
                    _navigateAction = NavigateToLoginViewModel;
                }

                await NavigationFromResult().ConfigureAwait(false);

            }
            catch(Exception exc)
            {
                AppServices.LogService.HandleException(exc);
            }
        }

        private async Task NavigationFromResult()
        {
            if(_navigateAction != null)
                await (_navigateAction?.Invoke());
        }

        private Task Refresh()
        {
            // Runs on a thread-pool task. While it runs, a network error triggers the registered
            // callback, which reruns Refresh and then NavigationFromResult.
            return Task.Run(async () =>
            {
                try
                {
                    RegisterForNetWorkError(async () =>
                    {
                        await Refresh();

                        await NavigationFromResult();
                    });

                    var result = await AppServices.LoginService.Login();
                    //if there are not internet connection we don't need to handle it
                    if (!AppServices.NetworkService.IsConnected)
                        return;
                    //if the data is returning as unauthorizor, we need to do new login
                    //or if the version is trial
                    if (result.HasError && result.StatusCode == HttpStatusCode.Unauthorized ||
                        result.Data != null && result.Data.ServerStatus == SystemState.Trial)
                    {
                        // The condition groups as (HasError and Unauthorized) or (Data present and
                        // Trial); either one sends the user back to login after a local logout.
                        await AppServices.LoginService.Logout(false);
                        _navigateAction = NavigateToLoginViewModel;
                    }
                    //try to check the server version
                    else if (AppServices.CompatibiltyService.EnableServerVersionCompatible &&
                        !await AppServices.CompatibiltyService.IsServerVersionAllowed(AppServices.CompatibiltyService.MinimumServerVersion, result.Data?.DisplayVersion))
                    {
                        // Server too old: only the dialog is shown, and _navigateAction is left as
                        // it was.
                        await AppServices.CompatibiltyService.ShowServerUncompatibilityDialog(result.Data.DisplayVersion);
                    }

                    else if (!AppServices.CompatibiltyService.IsClientVersionAllowed(AppVersion, result?.Data?.SupportedVersions,
                                 AppServices.DeviceProvider.GetDeviceOperationSystem()))
                    {
                        await AppServices.LoginService.Logout(false);
                        // Navigation to login is left to the update dialog, which is given
                        // NavigateToLoginViewModel as its callback.
                        AppServices.CompatibiltyService.ShowClientUpdateVersionDialog(NavigateToLoginViewModel);
                    }
                    //finish the process and navigate to page
                    else
                    {
                        await AppServices.CompatibiltyService.ClearCacheVariables();
                        _navigateAction = NavigateToMainViewModel;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure logs the exception, logs out and falls back to login.
                    AppServices.LogService.HandleException(ex);
                    await AppServices.LoginService.Logout(false);
                    _navigateAction = NavigateToLoginViewModel;
                }
                finally
                {
                    // Unregisters the network-error callback on every exit, including the early
                    // no-network return.
                    UnRegisterForNetWorkError();
                }
            });
        }

        public async Task NavigateToLoginViewModel()
        {
            await AppServices.NavigationService.NavigateToView<LoginViewModel>();
            await AppServices.NavigationService.CloseViewModel(this);
        }

        private async Task NavigateToMainViewModel()
        {
            //if the user has logged alreay and eula is not approved, show eula. If not go to Main VM
            if (AppServices.LoginService.Eula != null && (!AppServices.LoginService.Eula.Approved ?? true))
            {
                // The EULA screen opens when a EULA exists and Approved is false or null (!null is
                // null, so ?? true applies). An approved EULA, or no EULA at all, leads to
                // MainViewModel.
                await AppServices.NavigationService.NavigateToView<EulaViewModel>();
            }
            else
            {
                await AppServices.NavigationService.NavigateToView<MainViewModel>();
            }

            await AppServices.NavigationService.CloseViewModel(this);
        }
    }
}
