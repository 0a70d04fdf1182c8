/*
 * Analytics tracking that depends on the business model. SetBizModelPlan hands it the repository,
 * and each tracking call takes an optional isCoexistEntity flag that is null by default.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Models.System.BizModel;

namespace ObroMex.Core.Interfaces
{
    public interface IBizModelAnalyticService
    {
        void SetBizModelPlan(IBizModelRepository applicationModel);

        void TrackView(string viewName, bool? isCoexistEntity = null);
        
        void TrackEvent(string action, string data = "", bool? isCoexistEntity = null);

        void TrackEvent(string category, string action, string label, bool? isCoexistEntity = null);

        void SetDefaultLogProviders(EnvironmentMode? environmentMode = null);
    }
}
