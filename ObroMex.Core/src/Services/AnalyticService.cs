using System;
using ObroMex.Core.Enums;
using System.Collections.Generic;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.System;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using MvvmCross;

namespace ObroMex.Core.Services
{
    /// <summary>
    /// Fans each event or view out to every provider chosen for the current environment.
    /// </summary>
    public class AnalyticService : IAnalyticService, IAnalytic
    {
        private List<AnalyticHeader> _headers;
        private IDebugTraceProvider _debugTrace
        {
            get => AppServices.GetIocDependcy<IDebugTraceProvider>();
        }
        protected ILoginService LoginService => _loginService ?? (_loginService = Mvx.IoCProvider.Resolve<ILoginService>());
        private ILoginService _loginService;

        public List<IAnalytic> AnalyticProviders { get; private set; }

        public AnalyticService()
        {
            SetDefaultLogProviders();
        }

        /// <summary>
        /// Instentiates all the Analytic providers
        /// </summary>
        public void SetDefaultLogProviders(EnvironmentMode? environmentMode = null)
        {
            // The list is rebuilt on every call, so providers from an earlier environment are
            // dropped.
            AnalyticProviders = new List<IAnalytic>();

            // With no mode given, the mode comes from the login service, which must already be
            // resolvable when this service is constructed.
            if (environmentMode == null)
            {
                environmentMode = AppServices.GetIocDependcy<ILoginService>().AppEnvironment;
            }

            // Any mode other than Prod or Dev leaves the list empty, so every Track call returns
            // early.
            switch (environmentMode)
            {
                case EnvironmentMode.Prod:
                    SetProductionProviders();
                    break;
                case EnvironmentMode.Dev:
                    SetDevProviders();
                    break;
            }
        }

        /// <summary>
        /// Track an event
        /// </summary>
        /// <param name="action"></param>
        /// <param name="data"></param>
        public void TrackEvent(string action, string data = "")
        {
            // An empty provider list skips the debug trace as well as the dispatch.
            if (AnalyticProviders.IsNotNullOrEmpty() == false)
                return;

            _debugTrace.Info("Analytics", $"Start Track  Event {action} : {data}");

            AnalyticProviders?.ForEach(p => p.TrackEvent(action, data));
            _debugTrace.Info("Analytics", $"Finish Track  Event {action} : {data}");
        }

        public void TrackEvent(string category, string action, string label)
        {
            if (AnalyticProviders.IsNotNullOrEmpty() == false)
                return;
            _debugTrace.Info("Analytics", $"Start Track  Event {category} : {action} : {label}");

            AnalyticProviders?.ForEach(p => p.TrackEvent(category, action, label));
            _debugTrace.Info("Analytics", $"Finish Track  Event {category} : {action} : {label}");
        }

        /// <summary>
        /// Does nothing here; headers are built by SetAnalyticHeader and passed to each provider.
        /// </summary>
        public void SetHeaders(List<AnalyticHeader> headers) { }

        public void TrackView(string viewName)
        {
            if (AnalyticProviders.IsNotNullOrEmpty() == false)
                return;
            _debugTrace.Info("Analytics", $"Start Track  View {viewName}");

            AnalyticProviders?.ForEach(p => p.TrackView(viewName));
            _debugTrace.Info("Analytics", $"Finish Track  View {viewName}");
        }

        public List<AnalyticHeader> GetAnalyticHeader()
        {
            // Before SetAnalyticHeader has run, callers get a fresh empty list instead of null.
            return _headers ?? new List<AnalyticHeader>();
        }

        /// <summary>
        /// Requires a logged-in user: LoginData, its User and BizModeParameters are read without
        /// null checks. Index 5 is not used.
        /// </summary>
        public void SetAnalyticHeader()
        {
            var firstHeader = new AnalyticHeader()
            {
                Index = 1,
                Name = "user_role",
                Value = LoginService.LoginData.User.FarmRole
                    .ToString()
            };

            var sec = new AnalyticHeader()
            {
                Index = 2,
                Name = "biz_model_plan",
                Value = LoginService.LoginData.BizModeParameters.ApplicationBundle
                    .ToString()
            };

            var third = new AnalyticHeader()
            {
                Index = 3,
                Name = "farm_id",
                Value = LoginService.FarmId ?? ""
            };

            var four = new AnalyticHeader()
            {
                Index = 4,
                Name = "system_type",
                Value = LoginService.FarmModePlan
                    .ToString()
            };


            var six = new AnalyticHeader()
            {
                Index = 6,
                Name = "young_stock",
                Value = LoginService.LoginData.BizModeParameters.YoungStockApplicationBundle
                    .ToString()
            };

            var seven = new AnalyticHeader()
            {
                Index = 7,
                Name = "third_party",
                Value = TextHelper.ClearText(
                    LoginService.LoginData.ThirdPartyName)
            };

            _headers = new List<AnalyticHeader>
            {
                firstHeader, sec, third, four, six, seven
            };

            // Providers added later by SetDefaultLogProviders do not receive these headers until
            // this runs again.
            AnalyticProviders?.ForEach(p => p.SetHeaders(_headers));
        }

        private void SetProductionProviders()
        {
            var analyticProvider = AppServices.GetIocDependcy<IGoogleAnalyticProvider>();

            // A provider that does not resolve to an instance is skipped instead of being added as
            // null.
            if (analyticProvider != null)
                AnalyticProviders.Add(analyticProvider);

            var firebaseProvider = AppServices.GetIocDependcy<IFirebaseAnalyticProvider>();

            if (firebaseProvider != null)
                AnalyticProviders.Add(firebaseProvider);
        }

        private void SetDevProviders()
        {
            var IDevEnvAnalyticProvider = AppServices.GetIocDependcy<IDevEnvAnalyticProvider>();

            if (IDevEnvAnalyticProvider != null)
                AnalyticProviders.Add(IDevEnvAnalyticProvider);
        }
    }

}
