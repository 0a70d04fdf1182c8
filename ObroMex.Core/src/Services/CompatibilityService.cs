/*
 * Decides whether the client app and the server it talks to have versions that allow them to work
 * together, and drives the dialogs shown when they do not. Server checks compare only major.minor
 * against a minimum, while client checks compare all four parts against a per-OS minimum sent by
 * the server. When the server is too old, ShowServerUncompatibilityDialog reads three cached
 * boolean flags and picks a step: request an update, poll whether the upgrade is ready, or show
 * install progress. RequestVersionUpdate, CheckIfServerUpgradeAvailable and RequestVersionInstall
 * set those flags and close the app at several points, so the flow resumes from the cache on the
 * next launch. ClearCacheVariables resets the flow.
 */
using System;
using System.Collections.Generic;
using ObroMex.Core.Converters;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.System.Login;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Compatibility;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using System.Net;
using MvvmCross;
using ObroMex.Core.Infra;
using ObroMex.Core.Enums;

namespace ObroMex.Core.Services
{
    /// <summary>
    /// Pulls every dependency from the MvvmCross container rather than taking them through its
    /// constructor, so the container must be populated before this class is created.
    /// </summary>
    public class CompatibilityService : ICompatibilityService
    {
        /// <summary>
        /// Filled on first read of NotifyUserProvider and reused after that.
        /// </summary>
        private IProviders.INotifyUserProvider _notifyUserProvider;
        /// <summary>
        /// Resolved when the object is constructed, so an ILogService must already be registered at
        /// that point.
        /// </summary>
        private readonly ILogService _logService = Mvx.IoCProvider.Resolve<ILogService>();
        private ILoginService _loginService;
        private IBizModelRepository _bizModelRepository;

        /// <summary>
        /// Shared by most dialogs: records a logout analytics event, then calls Logout(false). Both
        /// services are resolved each time the action runs, not when it is created.
        /// </summary>
        private readonly Action _logoutAction = () =>
        {
            Mvx.IoCProvider.Resolve<IAnalyticService>().TrackEvent("logout", "");
            Mvx.IoCProvider.Resolve<ILoginService>().Logout(false);
        };

        /// <summary>
        /// Closes the app; used as the main button of the confirmation dialogs, which makes closing
        /// the usual way out of those dialogs.
        /// </summary>
        private readonly Action _terminateApplicationAction = () =>
        {
            Mvx.IoCProvider.Resolve<IApplicationProvider>().TerminateApplication();
        };

        /// <summary>
        /// Written only by SetDefaultProperties and SetCompatibilityProperties; nothing in this
        /// class reads it back.
        /// </summary>
        public bool EnableServerVersionCompatible { get; private set; }

        public string MinimumServerVersion { get; private set; }

        /// <summary>
        /// Resolves the provider lazily and caches it in _notifyUserProvider, so the container is
        /// queried at most once while it keeps returning a non-null instance.
        /// </summary>
        public INotifyUserProvider NotifyUserProvider => _notifyUserProvider ?? (_notifyUserProvider = Mvx.IoCProvider.Resolve<INotifyUserProvider>());

        public ILoginService LoginService => _loginService ?? (_loginService = Mvx.IoCProvider.Resolve<ILoginService>());

        /// <summary>
        /// Loads the repository up front, because ShowServerUncompatibilityDialog reads it before
        /// any network call, then applies the default compatibility settings.
        /// </summary>
        public CompatibilityService()
        {
            _bizModelRepository = Mvx.IoCProvider.Resolve<IBizModelRepository>();
            SetDefaultProperties();
        }

        /// <summary>
        /// Restores the values that SetCompatibilityProperties may have overwritten.
        /// </summary>
        public void SetDefaultProperties()
        {
            EnableServerVersionCompatible = true;
            MinimumServerVersion = "4.3.0.0";
        }
        
        public Task<bool> IsServerVersionAllowed(string minAppVersion, string currentServerVersion)
        {
            return Task.Run(() =>
            {
                var minAppVersionParsed = GetParsedVersion(minAppVersion);
                var currentServerVersionParsed = GetParsedVersion(currentServerVersion);

                // The Wand check runs before the null checks, so it happens on every call,
                // including when the server version could not be parsed.
                CheckWandCompatibility(currentServerVersionParsed);

                _logService.Info("COMPABILITY", $"Client allow minimum server version {minAppVersionParsed}. The current server version is {currentServerVersionParsed}");

                if (minAppVersionParsed == null)
                    return true;

                if (currentServerVersionParsed == null)
                    return false;

                // Building new Version objects from just Major and Minor drops build and revision,
                // so patch releases of the server never change the outcome.
                var minAppVersionParsed2dig = new Version(minAppVersionParsed.Major, minAppVersionParsed.Minor);
                var currentServerVersionParsed2dig = new Version(currentServerVersionParsed.Major, currentServerVersionParsed.Minor);

                return minAppVersionParsed2dig <= currentServerVersionParsed2dig;
            });
        }

        public bool IsClientVersionAllowed(string currentVersionString, SupportedClientVersionsModel supportedClient, DeviceOperationSystem os)
        {
            string minVersionString = null;
             
            if (AppConsts.IsDevMode() == true)
            {
                supportedClient = new Models.System.Login.SupportedClientVersionsModel()
                {
                    MinMobileAndroidVersion = "1.1.0.1",
                    MinMobileIOSVersion = "1.1.0.1"
                };
            }

            switch (os)
            {
                case DeviceOperationSystem.IOS:
                    minVersionString = supportedClient?.MinMobileIOSVersion;
                    break;
                case DeviceOperationSystem.Android:
                    minVersionString = supportedClient?.MinMobileAndroidVersion;
                    break;
            }
            
            var minAppVersionParsed = GetParsedVersion(minVersionString);
            var currentVersionParsed = GetParsedVersion(currentVersionString);

            _logService.Info("COMPABILITY", $"Server allow minimum client version {minAppVersionParsed}. The current client version is {currentVersionParsed}");

            // No usable minimum means there is nothing to enforce.
            if (minAppVersionParsed == null)
                return true;

            // A minimum exists but the running version cannot be read, so the client is refused
            // rather than allowed.
            if (currentVersionParsed == null)
                return false;

            // Version compares missing components as lower than zero, so "1.1" counts as below
            // "1.1.0"; strings with different numbers of parts can compare in unexpected ways.
            return currentVersionParsed >= minAppVersionParsed;
        }

        /// <summary>
        /// Turns a version string into a Version, or null when the input is null, empty or
        /// whitespace, or when Version.Parse throws. Version.Parse needs two to four numeric parts,
        /// so "4" or "4.x" gives null after the exception is passed to the log service; callers
        /// treat that null the same way as a missing value.
        /// </summary>
        private Version GetParsedVersion(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return null;

            try
            {
                return Version.Parse(input);
            }
            catch (Exception e)
            {
                _logService.HandleException(e);
                return null;
            }
        }

        /// <summary>
        /// Chooses the next step of the server-upgrade flow from two cached flags. Lack of
        /// permission to update always wins and shows the failure dialog. With neither flag set an
        /// update is requested; with only the update flag set, readiness is checked; whenever the
        /// install flag is set, the install progress dialog is shown. Both flags are read before
        /// the permission check, so the cache is read even when permission is denied.
        /// </summary>
        public async Task ShowServerUncompatibilityDialog(string displayVersion)
        {
            bool isVersionUpdateAlreadyRequested = await CacheHelper.GetObject<bool>("UpdateVersionRequested");
            bool isVersionInstallAlreadyRequested = await CacheHelper.GetObject<bool>("InstallVersionRequested");

            if (!_bizModelRepository.IsFarmUpdatePermitted())
            {
                ShowServerUncompatibilityConfirmationDialog(displayVersion, AlertDialogTypes.UpdateVersionFailed);
                return;
            }
            
            if (!isVersionUpdateAlreadyRequested && !isVersionInstallAlreadyRequested)
            {
                await RequestVersionUpdate(displayVersion);
                return;
            }
            else if (isVersionUpdateAlreadyRequested && !isVersionInstallAlreadyRequested)
            {
                // CheckIfServerUpgradeAvailable is async void, so this returns as soon as that
                // method reaches its first await, before the server has replied, and its
                // exceptions cannot be caught here.
                CheckIfServerUpgradeAvailable(displayVersion);
                return;
            }
            
            // Reached only when the install flag is set: an install was requested earlier, so the
            // user sees progress and can only log out.
            ShowServerUncompatibilityProcessingDialog(displayVersion, AlertDialogTypes.InstallVersionProcessing);
        }

        /// <summary>
        /// Passes straight through to the notify provider, resolving it first if needed.
        /// </summary>
        public void CloseAlertDialogIfOpen()
        {
            NotifyUserProvider.CloseAlertDialogIfOpen();
        }

        /// <summary>
        /// Asks the server whether the upgrade is ready and shows either the install prompt or the
        /// update progress dialog. An error or a status other than 200 closes the app at once. The
        /// cached ready flag is read before the call and only ever set to true here, so once an
        /// upgrade has been seen as ready, later calls show the install prompt even if the server
        /// stops reporting it, until ClearCacheVariables runs.
        /// </summary>
        private async void CheckIfServerUpgradeAvailable(string version)
        {
            bool isVersionReadyForInstallation = await CacheHelper.GetObject<bool>("VersionIsReadyForInstallation");
            WebResult<ServerUpgradeVersionModel> response = await Mvx.IoCProvider.Resolve<IDataService>().ServerUpgradeCheck();
            if (response.HasError || response.StatusCode != HttpStatusCode.OK)
            {
                _logService.Warn("COMPABILITY", "CheckIfServerUpgradeAvailable from server failed. The app will be terminated");
                Mvx.IoCProvider.Resolve<IApplicationProvider>().TerminateApplication();
                return;
            }
            // A successful reply with no body is handled like "not ready yet" and shows the
            // progress dialog.
            if (response.Data == null)
            {
                _logService.Info("COMPABILITY", "Update version processing");
                ShowServerUncompatibilityProcessingDialog(version, AlertDialogTypes.UpdateVersionProcessing);
                return;
            }

            // Either condition leads to the install prompt, whose Install button starts
            // RequestVersionInstall.
            if (response.Data.IsUpgradeAvailable || isVersionReadyForInstallation)
            {
                await CacheHelper.InsertObject("VersionIsReadyForInstallation", true);
                _logService.Info("COMPABILITY", "Install version required");
                ShowServerUncompatibilityConfirmationDialog(version, AlertDialogTypes.InstallVersionRequired);
            }
            else
            {
                _logService.Info("COMPABILITY", "Update version processing");
                ShowServerUncompatibilityProcessingDialog(version, AlertDialogTypes.UpdateVersionProcessing);
            }
        }
        

        /// <summary>
        /// Builds the model for the given type and shows it as a confirmation dialog with buttons.
        /// </summary>
        public void ShowServerUncompatibilityConfirmationDialog(string version, AlertDialogTypes alertDialogType)
        {
            var alertModel = CreateAlertModel(alertDialogType);

            NotifyUserProvider.ShowConfirmationDialog(alertModel);
        }

        /// <summary>
        /// Same model building as the confirmation variant, but shown as a processing dialog; the
        /// processing types carry a GIF name and a single logout button.
        /// </summary>
        public void ShowServerUncompatibilityProcessingDialog(string version, AlertDialogTypes alertDialogType)
        {
            var alertModel = CreateAlertModel(alertDialogType);

            NotifyUserProvider.ShowProcessingDialog(alertModel);
        }
        
        /// <summary>
        /// Runs on the thread pool and asks the data service to start a server update to the given
        /// version. A failed call shows the failure dialog without touching the cache. Otherwise
        /// the reply's batch status picks a step. A status not matched by any case is logged and
        /// then shows nothing.
        /// </summary>
        public Task RequestVersionUpdate(string version)
        {
            return Task.Run(async () =>
            {
                WebResult<SoftwareBatchResponseModel> response = await Mvx.IoCProvider.Resolve<IDataService>().RequestUpdateServerVersion(version);
                if (response.HasError || response.StatusCode != HttpStatusCode.OK)
                {
                    _logService.Warn("COMPABILITY", $"RequestUpdateServerVersion from IMS failed");
                    ShowServerUncompatibilityConfirmationDialog(version, AlertDialogTypes.UpdateVersionFailed);
                    return;
                }

                _logService.Info("COMPABILITY", $"RequestUpdateServerVersion from IMS result = {response.Data}");

                switch (response.Data.SoftwareBatchResponse)
                {
                    case SoftwareBatchResponse.Valid:
                        // Marks the update as requested so the next
                        // ShowServerUncompatibilityDialog moves on to checking whether the upgrade
                        // is ready.
                        await CacheHelper.InsertObject("UpdateVersionRequested", true);
                        ShowServerUncompatibilityConfirmationDialog(version, AlertDialogTypes.UpdateVersionRequired);
                        break;

                    // An update batch is already pending, so the flag is set and readiness is
                    // checked right away instead of showing the "update required" dialog.
                    case SoftwareBatchResponse.BatchAlreadyExists:
                        await CacheHelper.InsertObject("UpdateVersionRequested", true);
                        CheckIfServerUpgradeAvailable(version);
                        break;

                    // All three flags are cleared, so a later call to
                    // ShowServerUncompatibilityDialog starts again by requesting an update.
                    case SoftwareBatchResponse.ActiveVersionLessThanCurrent:
                        await ClearCacheVariables();
                        ShowServerUncompatibilityConfirmationDialog(version, AlertDialogTypes.UpdateVersionRequiredCantUpdate);
                        break;

                    // Flags are cleared before closing so the next launch does not resume a stale
                    // flow.
                    case SoftwareBatchResponse.NotSupportedDevice:
                        _logService.Info("COMPABILITY", $"Clearing cache variables and terminating app");
                        await ClearCacheVariables();
                        Mvx.IoCProvider.Resolve<IApplicationProvider>().TerminateApplication();
                        break;
                }
            });
        }

        /// <summary>
        /// Started only by the Install button of the InstallVersionRequired dialog. On success it
        /// sets the install flag, so the next ShowServerUncompatibilityDialog shows install
        /// progress. On failure the flag stays unset and the next launch goes back to checking
        /// readiness.
        /// </summary>
        private Task RequestVersionInstall()
        {
            return Task.Run(async () =>
            {
                WebResult<object> response = await Mvx.IoCProvider.Resolve<IDataService>().ServerUpgrade();
                if (!response.HasError && response.StatusCode == HttpStatusCode.OK)
                {
                    _logService.Info("COMPABILITY", $"Update catch InstallVersionRequestedKey = True");
                    await CacheHelper.InsertObject("InstallVersionRequested", true);
                }
                else
                {
                    _logService.Warn("COMPABILITY", $"RequestVersionInstall failed");
                }
                
                // The app is closed after either outcome, so the user always restarts after
                // pressing Install.
                _logService.Info("COMPABILITY", $"Terminating app");
                Mvx.IoCProvider.Resolve<IApplicationProvider>().TerminateApplication();
            });
        }

        /// <summary>
        /// Maps a dialog type to a fully filled AlertDialogModel: colors, title and icon, body
        /// text, bold terms and buttons. Every branch shares the same title key and LightColor. A
        /// type with no case returns a model with only LightColor set and no actions.
        /// </summary>
        public AlertDialogModel CreateAlertModel(AlertDialogTypes alertDialogType)
        {
            var alertDialogModel = new AlertDialogModel()
            {
                LightColor = "#F4F4F4"
            };

            switch (alertDialogType)
            {
                case AlertDialogTypes.UpdateVersionRequiredCantUpdate:

                    alertDialogModel.NormalColor = "#168C84";
                    alertDialogModel.DarkColor = "#01646E";

                    alertDialogModel.TitleText = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertTitle");
                    alertDialogModel.TitleIconName = "cloud_sad";

                    alertDialogModel.BodyTextParagraph = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertUpdateVersionRequiredCantUpdateMessage");
                    alertDialogModel.BoldTerms = new List<string>() { TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertSenseHubBoldText"),
                                                        TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertOKBoldText") };

                    // Button order matters to the dialog: the close-app action comes first with
                    // the Normal theme and logout second with Dark. The same pair is used by the
                    // two cases below.
                    alertDialogModel.Actions = new List<AlertDialogActionModel>
                    {
                        new AlertDialogActionModel
                        {
                            Action = _terminateApplicationAction,
                            Title = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertUpdateVersionRequiredActionText"),
                            ButtonTheme = AlertDialogButtonTheme.Normal
                        },
                        new AlertDialogActionModel
                        {
                            Action = _logoutAction,
                            Title = TextSourceValueConverter.Instance.GetTranslation("Menu_LogOut"),
                            ButtonTheme = AlertDialogButtonTheme.Dark
                        }
                    };
                    break;

                case AlertDialogTypes.UpdateVersionRequired:

                    alertDialogModel.NormalColor = "#168C84";
                    alertDialogModel.DarkColor = "#01646E";

                    alertDialogModel.TitleText = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertTitle");
                    alertDialogModel.TitleIconName = "cloud_sad";

                    alertDialogModel.BodyTextParagraph = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertUpdateVersionRequiredMessage");
                    alertDialogModel.BoldTerms = new List<string>() { TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertSenseHubBoldText"),
                                                        TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertOKBoldText") };

                    alertDialogModel.Actions = new List<AlertDialogActionModel>
                    {
                        new AlertDialogActionModel
                        {
                            Action = _terminateApplicationAction,
                            Title = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertUpdateVersionRequiredActionText"),
                            ButtonTheme = AlertDialogButtonTheme.Normal
                        },
                        new AlertDialogActionModel
                        {
                            Action = _logoutAction,
                            Title = TextSourceValueConverter.Instance.GetTranslation("Menu_LogOut"),
                            ButtonTheme = AlertDialogButtonTheme.Dark
                        }
                    };
                    break;

                case AlertDialogTypes.UpdateVersionFailed:

                    alertDialogModel.NormalColor = "#168C84";
                    alertDialogModel.DarkColor = "#01646E";

                    alertDialogModel.TitleText = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertTitle");
                    alertDialogModel.TitleIconName = "cloud_sad";

                    alertDialogModel.BodyTextParagraph = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertUpdateVersionFailedMessage");
                    // Only one bold term here, unlike the "required" variants, which also bold the
                    // OK term.
                    alertDialogModel.BoldTerms = new List<string>() { TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertSenseHubBoldText") };

                    alertDialogModel.Actions = new List<AlertDialogActionModel>
                    {
                        new AlertDialogActionModel
                        {
                            Action = _terminateApplicationAction,
                            Title = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertUpdateVersionRequiredActionText"),
                            ButtonTheme = AlertDialogButtonTheme.Normal
                        },
                        new AlertDialogActionModel
                        {
                            Action = _logoutAction,
                            Title = TextSourceValueConverter.Instance.GetTranslation("Menu_LogOut"),
                            ButtonTheme = AlertDialogButtonTheme.Dark
                        }
                    };
                    break;

                case AlertDialogTypes.UpdateVersionProcessing:

                    alertDialogModel.NormalColor = "#178B82";
                    alertDialogModel.DarkColor = "#178B82";

                    alertDialogModel.TitleText = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertTitle");
                    alertDialogModel.TitleIconName = "cloud_sad";

                    alertDialogModel.BodyTextParagraph = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertUpdateVersionRequiredMessage");
                    alertDialogModel.BoldTerms = new List<string>() { TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertSenseHubBoldText") };

                    // The processing variants add a loading GIF and offer only logout, since the
                    // user is waiting for the server.
                    alertDialogModel.GifAnimationName = "loading_animation_turkiz";

                    alertDialogModel.Actions = new List<AlertDialogActionModel>
                    {
                        new AlertDialogActionModel
                        {
                            Action = _logoutAction,
                            Title = TextSourceValueConverter.Instance.GetTranslation("Menu_LogOut"),
                            ButtonTheme = AlertDialogButtonTheme.Normal
                        }
                    };
                    break;

                case AlertDialogTypes.InstallVersionRequired:

                    alertDialogModel.NormalColor = "#1999D6";
                    alertDialogModel.DarkColor = "#2978A0";

                    alertDialogModel.TitleText = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertTitle");
                    alertDialogModel.TitleIconName = "cloud_happy";

                    alertDialogModel.BodyTextParagraph = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertInstallVersionRequiredMessage");
                    alertDialogModel.BoldTerms = new List<string>() { TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertSenseHubBoldText"),
                                                        TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertOKBoldText") };

                    // Three buttons: "later" closes the app, Install runs RequestVersionInstall,
                    // and logout uses the Light theme. The Install lambda is async but assigned to
                    // an Action, so whoever invokes it cannot await the install request; the app
                    // is closed from within that request.
                    alertDialogModel.Actions = new List<AlertDialogActionModel>
                    {
                        new AlertDialogActionModel
                        {
                            Action = _terminateApplicationAction,
                            Title = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertInstallVersionLaterActionText"),
                            ButtonTheme = AlertDialogButtonTheme.Dark
                        },
                        new AlertDialogActionModel
                        {
                            Action = async () => await RequestVersionInstall(),
                            Title = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertInstallVersionInstallActionText"),
                            ButtonTheme = AlertDialogButtonTheme.Normal
                        },
                        new AlertDialogActionModel
                        {
                            Action = _logoutAction,
                            Title = TextSourceValueConverter.Instance.GetTranslation("Menu_LogOut"),
                            ButtonTheme = AlertDialogButtonTheme.Light
                        }
                    };
                    break;

                case AlertDialogTypes.InstallVersionProcessing:

                    alertDialogModel.NormalColor = "#1999D6";
                    alertDialogModel.DarkColor = "#2978A0";

                    alertDialogModel.TitleText = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertTitle");
                    alertDialogModel.TitleIconName = "cloud_happy";

                    alertDialogModel.BodyTextParagraph = TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertInstallVersionProcessingMessage");
                    alertDialogModel.BoldTerms = new List<string>() { TextSourceValueConverter.Instance.GetTranslation("General_CompatibilityAlertSenseHubBoldText") };

                    alertDialogModel.GifAnimationName = "loading_animation_blue";

                    alertDialogModel.Actions = new List<AlertDialogActionModel>
                    {
                        new AlertDialogActionModel
                        {
                            Action = _logoutAction,
                            Title = TextSourceValueConverter.Instance.GetTranslation("Menu_LogOut"),
                            ButtonTheme = AlertDialogButtonTheme.Normal
                        }
                    };
                    break;
            }

            return alertDialogModel;
        }

        /// <summary>
        /// Shows a standard confirmation dialog telling the user the client must be updated. OK
        /// opens the platform's address in a browser and then closes the app; cancel awaits the
        /// given callback if one was passed. Nothing is shown when no notify provider can be
        /// resolved.
        /// </summary>
        public void ShowClientUpdateVersionDialog(Func<Task> cancelAction)
        {
            var service = this.NotifyUserProvider;

            if (service == null)
                return;
            
            var title = TextSourceValueConverter.Instance?.GetTranslation("General_CompatibilityErrorTitle");
            var message = TextSourceValueConverter.Instance?.GetTranslation("General_CompatibilityErrorMessage");

            Action okAction = () => {

                // os is null when the provider cannot be resolved or returns no value; in that
                // case, and for any OS other than iOS or Android, no browser is opened.
                var os = Mvx.IoCProvider.Resolve<IDeviceInfoProvider>()?.GetDeviceOperationSystem();
                if (os.HasValue)
                {
                    switch (os.Value)
                    {
                        case DeviceOperationSystem.IOS:
                            Mvx.IoCProvider.Resolve<IApplicationProvider>()?.OpenWebBrowser("https://itunes.apple.com/us/app/example-app/id0000000000");
                            break;

                        case DeviceOperationSystem.Android:
                            Mvx.IoCProvider.Resolve<IApplicationProvider>()?.OpenWebBrowser("https://play.google.com/store/apps/details?id=com.example.app");
                            break;

                        default:
                            break;
                    }
                }

                // Runs after the switch for every OS, so pressing OK always closes the app.
                Mvx.IoCProvider.Resolve<IApplicationProvider>()?.TerminateApplication();
            };
            // An async lambda assigned to Action: the dialog gets control back at the first await,
            // so cancelAction finishes later and its exceptions do not reach the dialog.
            Action noAction = async () => {
                if (cancelAction != null)
                    await cancelAction();
            };

            var okLabel = TextSourceValueConverter.Instance?.GetTranslation("General_Update");
            var noLabel = TextSourceValueConverter.Instance?.GetTranslation("Dailog_Text_Cancel");

            service.ShowStandardConfirmationDialog(title, message, okAction, noAction, okLabel, noLabel);
        }

        /// <summary>
        /// Sets all three flags used by the server-upgrade flow back to false, one after another;
        /// called for the ActiveVersionLessThanCurrent and NotSupportedDevice replies.
        /// </summary>
        public async Task ClearCacheVariables()
        {
            await CacheHelper.InsertObject("UpdateVersionRequested", false);
            await CacheHelper.InsertObject("VersionIsReadyForInstallation", false);
            await CacheHelper.InsertObject("InstallVersionRequested", false);
        }

        /// <summary>
        /// Overwrites both values set by SetDefaultProperties; the minimum is stored as given,
        /// without parsing.
        /// </summary>
        public void SetCompatibilityProperties(bool enableServerVersionCompatible, string minimumServerVersion)
        {
            EnableServerVersionCompatible = enableServerVersionCompatible;
            MinimumServerVersion = minimumServerVersion;
        }

        /// <summary>
        /// Calls DisableWand when the parsed server version is below
        /// AppConsts.Wand.MinimumServerVersion; it is called from every IsServerVersionAllowed
        /// check.
        /// </summary>
        private void CheckWandCompatibility(Version serverVersion)
        {
            if (serverVersion < AppConsts.Wand.MinimumServerVersion)
            {
                Mvx.IoCProvider.Resolve<IWandService>().DisableWand();
            }
        }
    }
}
