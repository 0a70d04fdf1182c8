using System;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using MvvmCross;


namespace ObroMex.Core.Services
{
    public class BizModelAnalyticService : IBizModelAnalyticService
    {
        /// <summary>
        /// The analytic service is resolved when this object is built, so it must be registered
        /// first.
        /// </summary>
        private readonly IAnalyticService _analyticService = Mvx.IoCProvider.Resolve<IAnalyticService>();
        private string CoexistEntityAnalyticPrefix { get; set; } = string.Empty;

        /// <summary>
        /// Only Finishing and Coexist set the "finishing_" prefix; Breeding keeps the current
        /// prefix, and any other package throws.
        /// </summary>
        public void SetBizModelPlan(IBizModelRepository applicationModel)
        {
            switch (applicationModel.ApplicationPackage)
            {
                case ApplicationPackage.Breeding:
                    break;
                case ApplicationPackage.Finishing:
                case ApplicationPackage.Coexist:
                    CoexistEntityAnalyticPrefix = "finishing_";
                    break;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public void TrackView(string viewName, bool? isCoexistEntity = null)
        {
            var analyticPostName = GetAnalyticTagByCoexistParameter(viewName, isCoexistEntity);
            _analyticService.TrackView(analyticPostName);
        }

        public void TrackEvent(string action, string data ="", bool? isCoexistEntity = null)
        {
            var analyticPostName = GetAnalyticTagByCoexistParameter(action, isCoexistEntity);
            // The prefix is added to data only when data is not blank and isCoexistEntity is true;
            // e.g. "cow" becomes "finishing_cow" once the plan is set.
            var actionData = (!string.IsNullOrWhiteSpace(data) && isCoexistEntity != null && isCoexistEntity.Value ? CoexistEntityAnalyticPrefix : string.Empty) + data;
            ((IAnalytic)_analyticService).TrackEvent(analyticPostName, actionData);
        }


        /// <summary>
        /// Category and action get the prefix but the label never does.
        /// </summary>
        public void TrackEvent(string category, string action, string label, bool? isCoexistEntity = null)
        {
            var analyticCategory = GetAnalyticTagByCoexistParameter(category, isCoexistEntity);
            var analyticaction = GetAnalyticTagByCoexistParameter(action, isCoexistEntity);
            ((IAnalytic)_analyticService).TrackEvent(analyticCategory,analyticaction, label);
        }

        public void SetDefaultLogProviders(EnvironmentMode? environmentMode = null)
        {
            _analyticService.SetDefaultLogProviders(environmentMode);
        }

        /// <summary>
        /// Null or false returns the tag unchanged; true puts the prefix in front of it, which is
        /// empty until SetBizModelPlan sets it.
        /// </summary>
        private string GetAnalyticTagByCoexistParameter(string tag, bool? isCoexistEntity = null)
        {
            return (isCoexistEntity == null || !isCoexistEntity.Value ? string.Empty : CoexistEntityAnalyticPrefix) + tag;
        }
    }
}
