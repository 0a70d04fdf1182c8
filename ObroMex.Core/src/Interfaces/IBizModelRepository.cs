/*
 * Answers plan, package and role questions for the current user. These cover which graph types and
 * tabs a plan shows, suspend mode, premium trial eligibility, the finishing package, third-party
 * search and permissions. Init methods load beef application mode and third-party search prefixes
 * from the herds list, and the login service is exposed alongside.
 */
using System.Collections.Generic;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Interfaces
{
    public interface IBizModelRepository
    {
        ILoginService LoginService { get; }

        List<GraphType> GetGraphTypes(ApplicationPlan viewModelEntityApplicationPlan, EntityTypes entityType);

        bool IsAnimalGraphTabVisible(ApplicationPlan entityApplicationPlan, EntityTypes entityType);

        bool IsGroupTabsVisible(ApplicationPlan entityApplicationPlan);

        bool IsSuspendMode { get; }
        void ShowSuspendModeMessage();
        
        bool IsUserCanActivatePremiumTrial();
        
        string FillUrlParameters(string link, string origin);

        /// <summary>
        /// The type is fully qualified because ObroMex.Core.Enums is not imported here, while
        /// Models.Enums is.
        /// </summary>
        ObroMex.Core.Enums.ApplicationPackage ApplicationPackage { get; }
        
        bool HasFinishingPackage { get; }
        
        bool IsFinishingPackage { get; }
        
        void InitBeefApplicationMode(BizModeModel bizModeModel);

        bool IsThirdPartySearchSupported { get; }
        
        void InitSupportThirdPartySearchPrefix(List<string> herds);
        
        bool IsAdminOrFarmManager();

        bool IsLedTaskAvailableForUser();
        
        bool IsFarmUpdatePermitted();
    }
}
