/*
 * Runs the sign-in screen: field validation, the login call, and the checks that decide whether
 * the user may continue. Each field setter validates its own input, and IsValid runs those checks
 * in order before OnLoginCommand stores the credentials and calls the login service. The result
 * then passes through network, error, trial-mode and version-compatibility checks, with a logout
 * on several of the failure paths. A passing run clears compatibility cache state, opens either
 * the agreement view or the main view, and closes this one. Initialize prefills the fields, and
 * CheckIfCompatibilityInstallationEnded reruns login when a cached flag is set.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.System.About;
using ObroMex.Core.ViewModels.Setup;
using MvvmCross;
using MvvmCross.Commands;


namespace ObroMex.Core.ViewModels.Account
{
	public class LoginViewModel : BaseViewModel<Models.Infra.InitParams>
	{
		public LoginViewModel()
		{
			// All three flags start true so no field shows as invalid before the user types
			// anything.
			IsUserNameValid = true;
			IsPasswordValid = true;
			IsFarmIdValid = true;
			ValidationMessage = null;
		}
        #region Commands
        private ICommand _loginCommand;
        public ICommand LoginCommand
        {
            get
            {
                _loginCommand = _loginCommand ?? new MvxAsyncCommand(OnLoginCommand);
                return _loginCommand;
            }
        }

        private ICommand _showSettingsCommand;
        public ICommand ShowSettingsCommand
        {
            get
            {
                _showSettingsCommand = _showSettingsCommand ?? new MvxAsyncCommand(ShowSettings);
                return _showSettingsCommand;
            }
        }
        #endregion
        private async Task ShowSettings()
        {
            await AppServices.NavigationService.NavigateToView<SettingsViewModel>();
        }

        private bool _isEnabled;
        /// <summary>
        /// Raises its change notice on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsEnabeld
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabeld);
            }
        }

        private string _baseUrl;
        public string BaseUrl
        {
            get => _baseUrl;
            set => SetProperty(ref _baseUrl, value, "BaseUrl");
        }

        private string _appVersion;
        public string AppVersion
        {
            get => _appVersion;
            set => SetProperty(ref _appVersion, value, "AppVersion");
        }

        private string _userName;
        public string UserName
        {
            get => _userName;
            set
            {
                // Validation runs on every assignment, so setting the field also overwrites
                // ValidationMessage with this field's result.
                SetProperty(ref _userName, value, "UserName");
                ValidUserName();
            }

        }

        private string _password;
        public string Password
        {
            get => _password;
            set
            {
                // When no password is held yet and the incoming value is null or empty, it is
                // stored silently, with no change notice and no validation. An initial empty value
                // therefore shows no password error, while any later empty value does.
                if (_password == null && string.IsNullOrEmpty(value))
                {
                    _password = value;
                    return;
                }
                SetProperty(ref _password, value, "Password");
                ValidPassword();
            }
        }

        private string _farmId;
        public string FarmID
        {
            get => _farmId;
            set
            {
                SetProperty(ref _farmId, value, "FarmID");
                ValidFarmId();
            }
        }
        private bool _isUserNameValid;
        public bool IsUserNameValid
        {
            get => _isUserNameValid;
            set => SetProperty(ref _isUserNameValid, value, "IsUserNameValid");
        }

        private bool _isPasswordValid;
        public bool IsPasswordValid
        {
            get => _isPasswordValid;
            set => SetProperty(ref _isPasswordValid, value, "IsPasswordValid");
        }

        private bool _isFarmIdValid;
        public bool IsFarmIdValid
        {
            get => _isFarmIdValid;
            set => SetProperty(ref _isFarmIdValid, value, "IsFarmIdValid");
        }

        private string _validationMessage;
        public string ValidationMessage
        {
            get => _validationMessage;
            set => SetProperty(ref _validationMessage, value, "ValidationMessage");
        }

        public bool _viewDisEnabled;
        public bool ViewDisEnabled
        {
            get => _viewDisEnabled;
            set => SetProperty(ref _viewDisEnabled, value, "ViewDisEnabled");
        }

        /// <summary>
        /// Checks stop at the first invalid field, and each passing check clears the message, so
        /// only the first failure is shown. For example, a filled user name with an empty password
        /// sets the password message and returns false without checking FarmID.
        /// </summary>
        private bool IsValid()
        {
            ValidationMessage = null;
            ValidUserName();
            if (!IsUserNameValid)
                return false;
            ValidPassword();
            if (!IsPasswordValid)
                return false;
            ValidFarmId();
            if (!IsFarmIdValid)
                return false;
            return true;
        }

        /// <summary>
        /// Null and empty fail; whitespace-only text counts as filled because only IsNullOrEmpty is
        /// checked.
        /// </summary>
        private void ValidUserName()
        {
            if (string.IsNullOrEmpty(UserName))
            {
                ValidationMessage = TextSource["Login_UserNameValidation"];
                IsUserNameValid = false;
                return;
            }
            ValidationMessage = null;
            IsUserNameValid = true;
        }

        private void ValidPassword()
        {
            if (string.IsNullOrEmpty(Password))
            {
                ValidationMessage = TextSource["Login_PasswordValidation"];
                IsPasswordValid = false;
                return;
            }
            ValidationMessage = null;
            IsPasswordValid = true;
        }

        private void ValidFarmId()
        {
            if (string.IsNullOrEmpty(FarmID))
            {
                ValidationMessage = TextSource["Login_FarmIDValidation"];
                IsFarmIdValid = false;
                return;
            }
            ValidationMessage = null;
            IsFarmIdValid = true;
        }

        private async Task OnLoginCommand()
        {
            try
            {
                // The view is disabled before validation. Each early return below re-enables it,
                // and the finally block resets it as well.
                ViewDisEnabled = true;
                AppServices.ApplicationProvider.HideKeyBoard();
                if (!IsValid())
                {
                    ViewDisEnabled = false;
                    return;
                }
                // A login already in progress makes a second call return without doing anything.
                if (IsLoading)
                {
                    ViewDisEnabled = false;
                    return;
                }

                IsLoading = true;
                // The cached network address is cleared and the entered credentials are stored
                // before Login is called, and Login takes no arguments.
                await CacheHelper.InsertObject<string>("LastNetworkIp", null);
                await AppServices.LoginService.SetLocalSetting(UserName, Password, FarmID);

                var result = await AppServices.LoginService.Login();

                // Connectivity is checked only after the login call returns, and a lost connection
                // takes priority over any error in the result.
                if (!AppServices.NetworkService.IsConnected)
                {
                    await AppServices.LoginService.Logout(false);
                    ValidationMessage = TextSource["NewtWorkErrorView_NoInternet"];
                    return;
                }

                // Error branches are tried in this order: the clock-sync error text, a missing
                // status code, a JSON error body, then the HTTP status. Logout runs first in every
                // case.
                if (result.HasError)
                {
                    await AppServices.LoginService.Logout(false);

                    if (result.ErrorMessage == "ClientSyncClockError")
                    {
                        ValidationMessage = TextSource["ClientSyncClockError"];
                        return;
                    }

                    if (result.StatusCode == null)
                    {
                        ValidationMessage = TextSource["General_InternalServerError"];
                        return;
                    }
                                        
                    // Any JSON body is shown as unauthorized; the extra dialog appears only when
                    // the first failure under the result key is LoginIn15Minutes.
                    if (JsonHelper.IsValidJSON(result.ErrorMessage))
                    {
                        ValidationMessage = TextSource["Login_Unauthorized"];

                        var res = JsonHelper.DeSerializerResponse<Models.System.Login.AuthorizedModel>(result.ErrorMessage, "result");
                        var err = res?.Failures?.FirstOrDefault();
                        if (err != null && err.Key == Models.Enums.Error.ErrorTypes.LoginIn15Minutes)
                        {
                            string title = TextSource["Enum_ErrorTypes_LoginIn15Minutes_Title"];
                            string message = TextSource["Enum_ErrorTypes_LoginIn15Minutes"];
                            MvvmCross.Mvx.IoCProvider.Resolve<IProviders.INotifyUserProvider>().ShowError(title, message, "GuardianSans-Medium", "GuardianSans-Light", "caution");
                        }

                        return;
                    } 
                    // Only non-JSON bodies with a status code reach here. For example, 401, 404 or
                    // 400 show the unauthorized text, while 403 or 500 fall to the general server
                    // error.
                    switch (result.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                        case System.Net.HttpStatusCode.NotFound:
                        case System.Net.HttpStatusCode.BadRequest:
                            ValidationMessage = TextSource["Login_Unauthorized"];
                            break;
                        default:
                            ValidationMessage = TextSource["General_InternalServerError"];
                            break;
                    }
                    return;
                }

                // A server in trial state blocks login even when the call itself succeeded.
                var extraConditions = result.Data.ServerStatus == SystemState.Trial;
                if (extraConditions)
                {
                    await AppServices.LoginService.Logout(false);
                    ValidationMessage = TextSource["Login_TrailMode"];
                    return;
                }

                // When the check is enabled, the flag is replaced by the negated result of
                // IsServerVersionAllowed, so from here true means the server version is not
                // allowed. In that case the dialog is shown and the method returns without logging
                // out.
                bool serverVersionIsCompatible = AppServices.CompatibiltyService.EnableServerVersionCompatible;
                if (serverVersionIsCompatible)
                {
                    serverVersionIsCompatible = !(await AppServices.CompatibiltyService.IsServerVersionAllowed(
                        AppServices.CompatibiltyService.MinimumServerVersion, result.Data?.DisplayVersion));
                }

                if (serverVersionIsCompatible)
                {
                    await AppServices.CompatibiltyService.ShowServerUncompatibilityDialog(result.Data.DisplayVersion);
                    return;
                }

                // The client version is checked against the versions the server reports as
                // supported for this device's operating system; a null Data passes null for that
                // list.
                if (!AppServices.CompatibiltyService.IsClientVersionAllowed(AppVersion, result?.Data?.SupportedVersions,
                        AppServices.DeviceProvider.GetDeviceOperationSystem()))
                {
                    await AppServices.LoginService.Logout(false);

                    AppServices.CompatibiltyService.ShowClientUpdateVersionDialog(null);
                    return;
                }

                //Reset all Cache variable in case user logged successfully
                await AppServices.CompatibiltyService.ClearCacheVariables();

                //Close cached alert dialog if open
                AppServices.CompatibiltyService.CloseAlertDialogIfOpen();

                // GetValueOrDefault treats a null Approved as not approved, so the agreement view
                // opens; with no agreement model at all, the main view opens.
                if (AppServices.LoginService.Eula != null && !AppServices.LoginService.Eula.Approved.GetValueOrDefault())
                    await AppServices.NavigationService.NavigateToView<EulaViewModel>();
                else
                    await AppServices.NavigationService.NavigateToView<MainViewModel>();

                // This view is closed only after a successful navigation; every failure path
                // returns earlier and leaves the login screen open.
                await AppServices.NavigationService.CloseViewModel(this);
            }
            catch (Exception exception)
            {
                // Exceptions are passed to the log service and not rethrown, and the finally block
                // still runs.
                AppServices.LogService.HandleException(exception);
            }
            finally
            {
                IsLoading = false;
                ViewDisEnabled = false;

                // Any message still set at the end is logged as the failure reason, whether it
                // came from validation or from the server result.
                if (!string.IsNullOrEmpty(ValidationMessage))
                    AppServices.LogService.Info("LOGIN", $"LogIn failed: {ValidationMessage}");
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            AppVersion = AppServices.DeviceProvider.GetAppVarsion();

            // Stored values prefill the fields through their setters, so each prefilled field is
            // validated at once. The password is copied even when empty, and in that case the
            // setter's silent path applies if no password is held yet.
            if (!string.IsNullOrEmpty(AppServices.LoginService.UserName))
                UserName = AppServices.LoginService.UserName;

            if (!string.IsNullOrEmpty(AppServices.LoginService.FarmId))
                FarmID = AppServices.LoginService.FarmId;

            if (AppServices.LoginService.Password != null)
                Password = AppServices.LoginService.Password;

            AppServices.AnalyticBizModelProvider.TrackView("login", null);
        }

        /// <summary>
        /// Reads a cached flag and, when it is true, runs the full login flow again with the
        /// current field values.
        /// </summary>
        public async void CheckIfCompatibilityInstallationEnded()
        {
            bool verSionIsReady = await CacheHelper.GetObject<bool>("VersionIsReadyForInstallation");
            if (verSionIsReady)
                await OnLoginCommand();
        }
    }
}
