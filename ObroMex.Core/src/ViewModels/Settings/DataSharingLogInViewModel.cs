/*
 * Signs the user in to data sharing with the stored user name and an entered password, then polls
 * until the sign-in finishes. OnApply checks the password, shows a processing dialog and sends the
 * sign-in request. A returned correlation id starts a timer whose callback,
 * FetchDataTimer_Elapsed, asks for the status: success closes this view and opens the returned
 * provisioning link in a web page view, failure or timeout shows a translated error, and pending
 * keeps waiting. The correlation id and the timer are shared state that OnApply, the callback and
 * OnClose all read or reset. Initialize must run before either command, since it resolves the
 * notification provider the dialog methods use.
 */
using System.Windows.Input;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.DataSharing;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.System.Login;
using MvvmCross;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.Settings
{
    /// <summary>
    /// This is used to display Data sharing log view. It pulls relevant data from service and
    /// and sends requests to service provider.
    /// </summary>
    public class DataSharingLogInViewModel : BaseViewModel<InitParams>
    {
        /// <summary>
        /// Drives the status polling; replaced on each accepted sign-in and cancelled, disposed and
        /// nulled by OnClose.
        /// </summary>
        private CustomTimer _fetchDataTimer;
        /// <summary>
        /// Id returned by the sign-in request and sent with each status poll; while null or empty
        /// every poll returns at once.
        /// </summary>
        private string _correlationId;
        private INotifyUserProvider _notifyUserProvider;

        /// <summary>
        /// Kept so MessageColorName can tell the instructions apart from an error by string
        /// comparison.
        /// </summary>
        private string _instructionsText;

        private string _message;
        /// <summary>
        /// Gets or sets validation or error messages which should be displayed to user.
        /// </summary>
        public string Message
        {
            get => _message;
            set
            {
                SetProperty(ref _message, value, nameof(Message));
                // MessageColorName is derived from Message, so its change is raised here too; the
                // instructions text gives "#1999D6", any other text gives "#F04C39".
                RaisePropertyChanged(nameof(MessageColorName));
            }
        }
        /// <summary>
        /// Gets error or guide text color.
        /// </summary>
        public string MessageColorName => Message == _instructionsText ? "#1999D6" : "#F04C39";

        private string _userName;
        /// <summary>
        /// Gets or sets user name.
        /// </summary>
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value, nameof(UserName));
        }

        private string _password;
        /// <summary>
        /// Gets or sets password.
        /// </summary>
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value, nameof(Password));
        }

        private ICommand _applyCommand;
        /// <summary>
        /// Will be called whenever apply button is clicked. Responsible for authenticating data sharing process.
        /// </summary>
        public ICommand ApplyCommand => _applyCommand ?? (_applyCommand = new MvxAsyncCommand(OnApply));

        private ICommand _closeCommand;
        /// <summary>
        /// Will be called whenever close button is clicked. Responsible for closing data sharing log in view.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new MvxAsyncCommand(OnClose));

        public override async Task Initialize()
        {
            await base.Initialize();

            // Resolved here rather than in a constructor, so DisplayWaitingMessage and
            // HideWaitingMessage only work after Initialize.
            _notifyUserProvider = Mvx.IoCProvider.Resolve<INotifyUserProvider>();

            Title = TextSource["DataSharing_Title"];
            _instructionsText = TextSource["DataSharing_Instructions"];
            // Starting with the instructions text makes the message show in the instructions
            // color.
            Message = _instructionsText;
            UserName = AppServices.LoginService.UserName;
        }

        private async Task OnApply()
        {
            // Cleared first so a timer left from an earlier attempt returns early instead of
            // polling the old id.
            _correlationId = null;
            if (string.IsNullOrEmpty(Password) )
            {
                Message = TextSource["Login_PasswordValidation"];
                return;
            }

            DisplayWaitingMessage();

            var param = new DataSharingSignInRequest { AdminName = UserName, Password = Password };
            var result = await AppServices.DataService.SignInToDataSharing(param);

            // A missing correlation id, whether Data is null or its id is empty, counts as a
            // failed request; only then is the dialog hidden here, otherwise it stays open until
            // polling ends.
            if (string.IsNullOrEmpty(result.Data?.CorrelationId))
            {
                Message = ErrorHelper.SetError(result.ErrorMessage);
                HideWaitingMessage();
            }
            else
            {
                _correlationId = result.Data.CorrelationId;
                StartResponseTimer();
            }
        }

        private void DisplayWaitingMessage()
        {
            IsLoading = true;
            _notifyUserProvider.ShowProcessingDialog(new AlertDialogModel
            {
                LightColor = "#F4F4F4",
                AlertDialogType = AlertDialogTypes.DataSharingProcessing,
                Actions = null,
                BodyTextParagraph = TextSource["DataSharingLogIn_BodyTextParagraph"],
                NormalColor = "#1999D6",
                DarkColor = "#1999D6",
                GifAnimationName = "loading_animation_blue",
                TitleIconName = null,
                TitleText = TextSource["DataSharingLogIn_Title"]
            });
        }

        private void HideWaitingMessage()
        {
            _notifyUserProvider.CloseAlertDialogIfOpen();
            IsLoading = false;
        }

        private void StartResponseTimer()
        {
            //stop the timer if it is already running
            if (_fetchDataTimer != null)
            {
                _fetchDataTimer.Cancel();
                _fetchDataTimer.Dispose();
                _fetchDataTimer = null;
            }

            _fetchDataTimer = new CustomTimer();
            // FetchDataTimer_Elapsed is the callback, with 2000 passed to the timer; polling stops
            // only through Cancel in that callback or in OnClose.
            _fetchDataTimer.StartAsync(FetchDataTimer_Elapsed, null, 2000);
        }

        private async void FetchDataTimer_Elapsed(object obj)
        {
            if (string.IsNullOrEmpty(_correlationId))
            {
                return;
            }

            // The timer is checked again after this await, since OnClose may run while the request
            // is in flight.
            var result = await AppServices.DataService.GetSignInToDataSharingStatus(_correlationId);

            // OnClose nulls the timer, so a result arriving after closing is dropped and no dialog
            // change or navigation follows.
            if (_fetchDataTimer == null)
            {
                return;
            }

            // A failed status request ends polling, the same as a reported failure.
            if (!result.SucessWithData)
            {
                _fetchDataTimer.Cancel();
                HideWaitingMessage();
                Message = ErrorHelper.SetError(result.ErrorMessage);
                return;
            }

            switch (result.Data.PollingStatus)
            {
                case DataSharingSignInStatus.Success:
                    _fetchDataTimer.Cancel();
                    HideWaitingMessage();
                    await NavigateToWebPage(result.Data.ProvisioningLink);
                    break;
                case DataSharingSignInStatus.Pending:
                    // Pending leaves the timer running so the next tick polls again.
                    break;
                case DataSharingSignInStatus.Failed:
                case DataSharingSignInStatus.Timeout:
                    // The error here comes from the status data, not from the request's
                    // ErrorMessage.
                    Message = ErrorHelper.GetErrorTypeTranslation(result.Data.Error);
                    _fetchDataTimer.Cancel();
                    HideWaitingMessage();
                    break;
                default:
                    break;
            }
        }

        private async Task NavigateToWebPage(string provisioningLink)
        {
            // This view is closed first, then the provisioning link is passed to WebPageViewModel.
            await AppServices.NavigationService.CloseViewModel(this);
            await AppServices.NavigationService.NavigateToView<ViewModels.General.WebPageViewModel, string>(provisioningLink);
        }

        private async Task OnClose()
        {
            // Clearing the id before stopping the timer makes any poll that still fires return
            // early.
            _correlationId = null;
            if (_fetchDataTimer != null)
            {
                _fetchDataTimer.Cancel();
                _fetchDataTimer.Dispose();
                _fetchDataTimer = null;
            }

            await AppServices.NavigationService.CloseViewModel(this);
        }
    }
}
