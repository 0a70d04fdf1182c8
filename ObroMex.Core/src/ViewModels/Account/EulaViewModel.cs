/*
 * Drives the end-user agreement screen: it greets the user, opens the three documents and tracks
 * their checkboxes, then saves the approval or closes the app. The constructor reads the agreement
 * model from the login service and builds the greeting. Each open command launches one document in
 * the browser and sets its matching Enable flag, and each checkbox setter recomputes
 * IsAllgreeChecked. ApplyCommand navigates to the main view, marks the shared model approved and
 * saves it through the data service, while CloseAppCommand ends the application instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.System.Login;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.Account
{
    public class EulaViewModel : BaseViewModel<Models.Infra.InitParams>
    {
        public ObservableCollection<Models.Infra.TextLink> TextLinks { get; set; }
        /// <summary>
        /// Agreement model taken from the login service at construction; it supplies the mode
        /// values for every document link and is mutated and saved by the apply command.
        /// </summary>
        EulaModel _eula;

        public EulaViewModel()
        {
            _eula = AppServices.LoginService.Eula;
            // With no agreement model the null-conditional yields null, so the greeting becomes
            // the localized text followed by a trailing space.
            UserName = TextSource["Hello"] +" "+ _eula?.Name;
        }

        private string _userName;
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value, nameof(UserName));
        }

        private bool _termsOfUseChecked;
        public bool TermsOfUseChecked
        {
            get => _termsOfUseChecked;
            // Unlike the SetProperty setters, this assigns and raises a change notice even when
            // the value is unchanged, then recomputes the combined flag.
            set
            {
                _termsOfUseChecked = value;
                RaisePropertyChanged(nameof(TermsOfUseChecked));
                SetAgreeToAll();
            }
        }

        private bool _privacyPolicyChecked;
        public bool PrivacyPolicyChecked
        {
            get => _privacyPolicyChecked;
            set
            {
                _privacyPolicyChecked = value;
                RaisePropertyChanged(nameof(PrivacyPolicyChecked));
                SetAgreeToAll();
            }
        }

        private bool _licenseAgreementChecked;
        public bool LicenseAgreementChecked
        {
            get => _licenseAgreementChecked;
            set
            {
                _licenseAgreementChecked = value;
                RaisePropertyChanged(nameof(LicenseAgreementChecked));
                SetAgreeToAll();
            }
        }

        #region Enable
        private bool _termsOfUseEnable;
        /// <summary>
        /// Starts false and goes true only when OpenTermsOfUseCommand runs; nothing in this class
        /// sets it back to false.
        /// </summary>
        public bool TermsOfUseEnable
        {
            get => _termsOfUseEnable;
            set => SetProperty(ref _termsOfUseEnable, value, nameof(TermsOfUseEnable));
        }

        private bool _privacyPolicyEnable;
        public bool PrivacyPolicyEnable
        {
            get => _privacyPolicyEnable;
            set => SetProperty(ref _privacyPolicyEnable, value, nameof(PrivacyPolicyEnable));
        }

        private bool _licenseAgreementEnable;
        public bool LicenseAgreementEnable
        {
            get => _licenseAgreementEnable;
            set => SetProperty(ref _licenseAgreementEnable, value, nameof(LicenseAgreementEnable));
        }

        private bool _isAllAgreeChecked;
        public bool IsAllgreeChecked
        {
            get => _isAllAgreeChecked;
            set => SetProperty(ref _isAllAgreeChecked, value, nameof(IsAllgreeChecked));
        }
        /// <summary>
        /// True only when all three checkboxes are set; for example, terms and privacy checked with
        /// the license unchecked gives false, and checking the license then flips it to true.
        /// </summary>
        private void SetAgreeToAll()
        {
            IsAllgreeChecked = TermsOfUseChecked && PrivacyPolicyChecked && LicenseAgreementChecked;
        }
        #endregion

        #region Commands
        private ICommand _openTermsOfUseCommand;
        public ICommand OpenTermsOfUseCommand
        {
            get
            {
                // The command is built on the first read and cached, so every later read returns
                // the same instance.
                _openTermsOfUseCommand = _openTermsOfUseCommand ?? new MvxCommand(() =>
                {
                    // A null BizModelMode is passed as its default value; the privacy and license
                    // links take only FarmMode.
                    string url = AppConsts.Url.GetTermsOfUseLink(_eula.FarmMode, _eula.BizModelMode.GetValueOrDefault());
                    AppServices.ApplicationProvider.OpenWebBrowser(url);
                    TermsOfUseEnable = true;
                });

                return _openTermsOfUseCommand;
            }
        }

        private ICommand _openPrivacyPolicyCommand;
        public ICommand OpenPrivacyPolicyCommand
        {
            get
            {
                _openPrivacyPolicyCommand = _openPrivacyPolicyCommand ?? new MvxCommand(() =>
                {
                    string url = AppConsts.Url.GetPrivacyPolicyLink(_eula.FarmMode);
                    AppServices.ApplicationProvider.OpenWebBrowser(url);
                    PrivacyPolicyEnable = true;
                });

                return _openPrivacyPolicyCommand;
            }
        }

        private ICommand _openLicenseAgreementCommand;
        public ICommand OpenLicenseAgreementCommand
        {
            get
            {
                _openLicenseAgreementCommand = _openLicenseAgreementCommand ?? new MvxCommand(() =>
                {
                    string url = AppConsts.Url.GetLicenseAgreementLink(_eula.FarmMode);
                    AppServices.ApplicationProvider.OpenWebBrowser(url);
                    LicenseAgreementEnable = true;
                });

                return _openLicenseAgreementCommand;
            }
        }

        private ICommand _applyCommand;
        public ICommand ApplyCommand
        {
            get
            {
                _applyCommand = _applyCommand ??
                    new MvxAsyncCommand(OnApplyCommand);

                return _applyCommand;
            }
        }

        /// <summary>
        /// Loading stays raised for the whole run, and navigation to the main view is awaited
        /// before the approval flag is set and saved. The finally block clears loading even if
        /// either await throws.
        /// </summary>
        private async Task OnApplyCommand()
        {
            try
            {
                IsLoading = true;
                await AppServices.NavigationService.NavigateToView<MainViewModel>();
                _eula.Approved = true; 
                await AppServices.DataService.UpdateEula(_eula);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private ICommand _closeAppCommand;
        public ICommand CloseAppCommand
        {
            get
            {
                _closeAppCommand = _closeAppCommand ?? new MvxCommand(OnCloseAppCommand);

                return _closeAppCommand;
            }
        }

        private void OnCloseAppCommand()
        {
            // Ends the application directly; nothing on this path marks the agreement approved or
            // saves it.
            AppServices.ApplicationProvider.TerminateApplication();
        }

        #endregion
    }
}
