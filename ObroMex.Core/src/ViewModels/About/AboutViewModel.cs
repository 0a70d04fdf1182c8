/*
 * Loads the account's about data for the About screen and turns it into bound display values.
 * Initialize sends an analytics view event and calls Refresh. Refresh fetches the about model
 * through the data service and derives the premium trial, link, suspension, title and version
 * fields from it and from the login service. It then awaits FillPopulationPlansAsync, which builds
 * the list of application plan lines. IsLoading and a network-error registration stay in place for
 * the whole of Refresh. The commands open the license terms, open the premium trial page in the
 * in-app web view, or close the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.System;
using ObroMex.Core.Models.System.About;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.ViewModels.General;
using MvvmCross.Commands;
using DateTimeExtensions = ObroMex.Core.Infra.ExtensionMethods.DateTimeExtensions;

namespace ObroMex.Core.ViewModels.About
{
    public class AboutViewModel : BaseViewModel<InitParams>
    {
        #region Fields

        /// <summary>
        /// Holds the last model returned by GetAbout. Refresh replaces it only on a successful
        /// fetch, and FillPopulationPlansAsync reads its plan data.
        /// </summary>
        private AboutModel _about;
        private ICommand _openTermsConditionsWebCommand;
        private bool _showTermsConditions;
        private ICommand _closeCommand;
        private ICommand _openPremiumTrialWebSiteCommand;
        private string _aboutTitle;
        private string _mobileVersion;
        private string _userNameInfo;
        private bool _isSuspended;
        private bool _isThridPartyNeeded;
        private string _linkedText;
        private List<ApplicationPlanModel> _applicationPlans;
        private string _bizStateText;
        private bool _isLinked;
        private bool _isAppPlansListVertical;
        private bool _isPremiumTrialRunning;
        private bool _canActivePremiumTrial;
        private string _daysLeftPremiumTrial;

        #endregion

        #region Properties

        public AboutModel About
        {
            get => _about;
            set => SetProperty(ref _about, value);
        }

        public ICommand OpenTermsConditionsWebCommand
        {
            get
            {
                // Created once and reused. The license link is picked from the farm mode plan that
                // is current when the command runs, not when it is built.
                _openTermsConditionsWebCommand = _openTermsConditionsWebCommand ??
                                                 new MvxCommand(() =>
                                                 {
                                                     var url = AppConsts.Url.GetLicenseAgreementLink(
                                                         AppServices.LoginService.FarmModePlan);
                                                     AppServices.ApplicationProvider.OpenWebBrowser(url);
                                                 });

                return _openTermsConditionsWebCommand;
            }
        }

        public bool ShowTermsConditions
        {
            get => _showTermsConditions;
            set => SetProperty(ref _showTermsConditions, value);
        }

        public ICommand CloseCommand
        {
            get
            {
                _closeCommand = _closeCommand ?? new MvxAsyncCommand(OnCloseCommand);

                return _closeCommand;
            }
        }

        /// <summary>
        /// Any exception from closing goes to the log service and is not rethrown.
        /// </summary>
        private async Task OnCloseCommand()
        {
            try
            {
                await AppServices.NavigationService.CloseViewModel<InitParams>(this);
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
        }

        public ICommand OpenPremiumTrialWebSiteCommand
        {
            get
            {
                _openPremiumTrialWebSiteCommand = _openPremiumTrialWebSiteCommand ?? new MvxAsyncCommand(OnOpenPremiumTrialWebSiteCommand);

                return _openPremiumTrialWebSiteCommand;
            }
        }

        private async Task OnOpenPremiumTrialWebSiteCommand()
        {
            // Both steps of the chain may be missing. A null or empty link makes the command do
            // nothing.
            var parameter = AppServices.LoginService.LoginData?.PremiumTrialInfo?.Link;

            if (!string.IsNullOrEmpty(parameter))
            {
                // The raw link and the label "About" go to FillUrlParameters. The result opens in
                // the in-app WebPageViewModel, not an external browser.
                var url = AppServices.BizModelRepository.FillUrlParameters(parameter, "About");

                await AppServices.NavigationService.NavigateToView<WebPageViewModel, string>(url);
            }
        }

        public string AboutTitle
        {
            get => _aboutTitle;
            set => SetProperty(ref _aboutTitle, value);
        }

        public string MobileVersion
        {
            get => _mobileVersion;
            set => SetProperty(ref _mobileVersion, value);
        }

        public string UserNameInfo
        {
            get => _userNameInfo;
            set => SetProperty(ref _userNameInfo, value);
        }

        /// <summary>
        /// This setter and the other hand-written ones raise PropertyChanged on every assignment,
        /// even when the value is unchanged, unlike the SetProperty setters.
        /// </summary>
        public bool IsSuspended
        {
            get => _isSuspended;
            set
            {
                _isSuspended = value;
                RaisePropertyChanged(() => IsSuspended);
            }
        }

        public bool IsThridPartyNeeded
        {
            get => _isThridPartyNeeded;
            set
            {
                _isThridPartyNeeded = value;
                RaisePropertyChanged(() => IsThridPartyNeeded);
            }
        }

        public string LinkedText
        {
            get => _linkedText;
            set => SetProperty(ref _linkedText, value);
        }

        public List<ApplicationPlanModel> ApplicationPlans
        {
            get => _applicationPlans;
            set => SetProperty(ref _applicationPlans, value);
        }

        public string BizStateText
        {
            get => _bizStateText;
            set => SetProperty(ref _bizStateText, value);
        }

        public bool IsLinked
        {
            get => _isLinked;
            set => SetProperty(ref _isLinked, value);
        }

        public bool IsAppPlansListVertical
        {
            get => _isAppPlansListVertical;
            set
            {
                _isAppPlansListVertical = value;
                RaisePropertyChanged(() => IsAppPlansListVertical);
            }
        }

        public bool IsPremiumTrialRunning
        {
            get => _isPremiumTrialRunning;
            set
            {
                _isPremiumTrialRunning = value;
                RaisePropertyChanged(() => IsPremiumTrialRunning);
            }
        }

        public bool CanActivePremiumTrial
        {
            get => _canActivePremiumTrial;
            set
            {
                _canActivePremiumTrial = value;
                RaisePropertyChanged(() => CanActivePremiumTrial);
            }
        }

        public string DaysLeftPremiumTrial
        {
            get => _daysLeftPremiumTrial;
            set => SetProperty(ref _daysLeftPremiumTrial, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The view is tracked before loading, so the analytics event is sent even if Refresh then
        /// fails to fetch data.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            AppServices.AnalyticBizModelProvider.TrackView("about");

            await Refresh();
        }

        public async Task Refresh()
        {
            try
            {
                IsLoading = true;

                // Set before the fetch, so it holds even when the fetch fails and the method
                // returns early.
                ShowTermsConditions = !IsViewOnlyUser;

                // Refresh passes itself here. The finally block removes this registration on every
                // exit, including the early return below.
                RegisterForNetWorkError(Refresh);

                var result = await AppServices.DataService.GetAbout();

                // On an error or empty data, an internal server error is shown and every display
                // property keeps its previous value. The finally block still clears IsLoading.
                if (result.HasError || !result.HasData)
                {
                    ErrorHelper.ShowInternalServerError();
                    return;
                }

                About = result.Data;

                // Needs both a non-empty trial link and the repository's consent. When the link is
                // missing, the repository is not asked.
                CanActivePremiumTrial = !string.IsNullOrEmpty(AppServices.LoginService.LoginData?.PremiumTrialInfo?.Link) && AppServices.BizModelRepository.IsUserCanActivatePremiumTrial();

                var daysLeft = AppServices.LoginService.LoginData?.PremiumTrialInfo?.RemainingDays;

                // Null days means no trial is running, and DaysLeftPremiumTrial then keeps
                // whatever it held before.
                IsPremiumTrialRunning = daysLeft != null;

                if (daysLeft != null)
                {
                    // Zero shows the localized EndingToday text, and any other count shows the
                    // number; for example, 3 becomes "3".
                    DaysLeftPremiumTrial = daysLeft.Value == 0 ? TextSource["EndingToday"] : daysLeft.ToString();
                }

                IsLinked = About.IsLinkedOn;
                // A third party counts only when it exists and has a non-empty name.
                IsThridPartyNeeded = About.ThirdParty != null && !string.IsNullOrEmpty(About.ThirdParty.Name);

                var farmMode = AppServices.LoginService.FarmModePlan;

                // Farm and Lab share the farm-mode title, and every other plan gets the general
                // title. A missing text falls back to an empty string.
                switch (farmMode)
                {
                    case FarmMode.Farm:
                    case FarmMode.Lab:
                    {
                        AboutTitle = TextSource["AboutView_Title_FarmMode"] ?? "";

                        break;
                    }

                    default:
                    {
                        AboutTitle = TextSource["AboutView_Title"] ?? "";

                        break;
                    }
                }

                UserNameInfo = AppServices.LoginService.UserName;
                MobileVersion = AppServices.DeviceProvider.GetAppVarsion();

                IsSuspended = About.State == SystemState.Suspend;
                LinkedText = About.IsLinkedOn ? TextSource["AboutView_LinkedEnabled"] : TextSource["AboutView_LinkedDisabled"];
                // The text key is built from the enum type name and the model's value, in the form
                // Enum_BizModelState_ followed by that value.
                BizStateText = TextSource[$"Enum_{typeof(BizModelState).Name}_{About.BizModel}"];

                // Awaited inside the try, so IsLoading stays true until the plan list is built.
                await FillPopulationPlansAsync();
            }
            finally
            {
                UnRegisterForNetWorkError();

                IsLoading = false;
            }
        }

        /// <summary>
        /// This runs on a worker thread and sets bound properties from there, then sets the list
        /// again once it is filled.
        /// </summary>
        private Task FillPopulationPlansAsync()
        {
            return Task.Run(() =>
            {
                // Reset first, so the screen shows an empty list, and the list stays empty if no
                // plans survive the filter below.
                ApplicationPlans = new List<ApplicationPlanModel>();

                Dictionary<Population, ApplicationPlan> plans;

                // The ordered plan list is used when it has entries; otherwise the PopulationPlans
                // dictionary is used. In both cases, entries with a None or FinishingNone plan or
                // a None population are dropped. Each population may appear only once in the
                // ordered list, since ToDictionary rejects duplicate keys.
                if (About.OrderedPopulationPlan?.Plans != null && About.OrderedPopulationPlan.Plans.Any())
                {
                    plans = About
                        .OrderedPopulationPlan
                        .Plans
                        .Where(plan => plan.Value != ApplicationPlan.None && plan.Value != ApplicationPlan.FinishingNone && plan.Plan != Population.None)
                        .ToDictionary(plan => plan.Plan, plan => plan.Value);
                }
                else
                {
                    plans = About
                        .PopulationPlans
                        .Where(plan => plan.Value != ApplicationPlan.None && plan.Value != ApplicationPlan.FinishingNone && plan.Key != Population.None)
                        .ToDictionary(plan => plan.Key, plan => plan.Value);
                }

                // With nothing left, the method ends here and IsAppPlansListVertical keeps its
                // previous value.
                if (plans.IsNullOrEmpty())
                {
                    return;
                }

                // Young stock and finishing are left out of this check because they are listed by
                // their own rules below.
                var allSamePlan = plans
                    .Where(p => p.Key != Population.YoungStock && p.Key != Population.Finishing)
                    .Select(p => p.Value)
                    .AllEqual();

                // Set after the first shared-plan line, so when all plans match, only one line is
                // added for them.
                var PerPopulationPrinted = false;

                foreach (var key in plans.Keys)
                {
                    string plan = null;

                    // Young stock and finishing get a line only when their plan is the matching
                    // dedicated plan. The text is looked up by the enum name alone, without the
                    // Enum_ prefix.
                    if (key == Population.YoungStock)
                    {
                        if (plans[key] == ApplicationPlan.YoungStock)
                        {
                            plan = TextSource[plans[key].ToString()];
                        }
                    }
                    else if (key == Population.Finishing)
                    {
                        if (plans[key] == ApplicationPlan.Finishing)
                        {
                            plan = TextSource[plans[key].ToString()];
                        }
                    }
                    else if (allSamePlan)
                    {
                        // Example: populations A and B both on plan P give one line, the text for
                        // Enum_ApplicationPlan_P, with no population name.
                        if (!PerPopulationPrinted)
                        {
                            plan = TextSource[$"Enum_ApplicationPlan_{plans[key]}"] ?? "";
                            
                            PerPopulationPrinted = true;
                        }
                    }
                    else
                    {
                        // With mixed plans, each population gets its own line; for example, plan P
                        // on population A reads as the text for P followed by the text for A in
                        // parentheses.
                        plan =
                            TextSource[$"Enum_ApplicationPlan_{plans[key]}"] +
                            " (" + TextSource[key.ToString()] + ")";
                    }

                    if (!string.IsNullOrEmpty(plan))
                    {
                        ApplicationPlans.Add(new ApplicationPlanModel
                        {
                            Plan = plan
                        });
                    }
                }

                // Example: one shared-plan line plus a young stock line gives a count of 2, so the
                // list is laid out vertically.
                IsAppPlansListVertical = ApplicationPlans.Count > 1;

                // A new list: the bound layout reloads for another list, not for the same one filled.
                ApplicationPlans = ApplicationPlans.ToList();
            });
        }

        #endregion
    }
}
