/*
 * Answers business-model questions for the app. It decides which graph types an entity shows under
 * each application plan and which tabs are visible. It reports suspend mode and checks several
 * permissions based on the logged-in user's farm role. It also keeps two values set by init calls:
 * third-party search support, and the application package (Breeding, Finishing or Coexist) derived
 * from a BizModeModel. FillUrlParameters substitutes placeholder tokens in links. The login
 * service is resolved from the IoC container on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.System.About;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.Models.System.Login;
using MvvmCross;
using ObroMex.Core.Enums;

namespace ObroMex.Core.Repositories
{
    public class BizModelRepository : IBizModelRepository
    {
        private ILoginService _loginService;
        
        /// <summary>
        /// מחזיר את שירות ההתחברות
        /// </summary>
        public ILoginService LoginService => _loginService ?? (_loginService = Mvx.IoCProvider.Resolve<ILoginService>());

        /// <summary>
        /// עבור דולף האם אפליקציה עם תמיכת שירות היקף מדגרת. שיטת מכירה בינלאומית
        /// </summary>
        public bool IsThirdPartySearchSupported { get; private set; }

        /// <summary>
        ///  מחזיר את כל הגרפים האפשריים עבור ישות
        /// </summary>
        /// <param name="entityApplicationPlan"> רמת חבילת השימוש</param>
        /// <param name="entityType">הישות</param>
        public List<GraphType> GetGraphTypes(ApplicationPlan entityApplicationPlan, EntityTypes entityType)
        {
            // Entity types with no case under a plan get an empty list; for example, Male under
            // Starter yields nothing.
            var res = new List<GraphType>();

            // Starter and Advanced/Premium differ only for Cow and YoungStock: Starter gives
            // reproduction only, while the others give health and then reproduction. Group gets
            // the same five graphs under Starter, Advanced, Premium and YoungStock.
            switch (entityApplicationPlan)
            {
                case ApplicationPlan.Starter:
                    //גרפים בחבילת שימוש סטרטר
                    switch (entityType)
                    {
                        case EntityTypes.Cow:
                        case EntityTypes.YoungStock:
                            res.Add(GraphType.RepoductionGraph);
                            break;
                        case EntityTypes.Group:
                            res.Add(GraphType.RuminationGraph);
                            res.Add(GraphType.ActivityGraph);
                            res.Add(GraphType.GroupHeatStressGraph);
                            res.Add(GraphType.GroupDailyHeatStressGraph);
                            res.Add(GraphType.GroupConsistencyGraph);
                            break;
                    }
                    break;
                case ApplicationPlan.Advanced:
                case ApplicationPlan.Premium:
                    //גרפים בחבילת שימוש אדוונס ופרימייום
                    switch (entityType)
                    {
                        case EntityTypes.Cow:
                        case EntityTypes.YoungStock:
                            res.Add(GraphType.HealthGraph);
                            res.Add(GraphType.RepoductionGraph);
                            break;
                        case EntityTypes.Group:
                            res.Add(GraphType.RuminationGraph);
                            res.Add(GraphType.ActivityGraph);
                            res.Add(GraphType.GroupHeatStressGraph);
                            res.Add(GraphType.GroupDailyHeatStressGraph);
                            res.Add(GraphType.GroupConsistencyGraph);
                            break;
                    }
                    break;
                // Under the YoungStock plan, Cow gets health and reproduction, while Male and
                // YoungStock entities get health only.
                case ApplicationPlan.YoungStock: //גרפים בחבילת שימוש בקר צעיר
                    switch (entityType)
                    {
                        case EntityTypes.Cow:
                            res.Add(GraphType.HealthGraph);
                            res.Add(GraphType.RepoductionGraph);
                            break;
                        case EntityTypes.Male:
                        case EntityTypes.YoungStock:
                            res.Add(GraphType.HealthGraph);
                            break;
                        case EntityTypes.Group:
                            res.Add(GraphType.RuminationGraph);
                            res.Add(GraphType.ActivityGraph);
                            res.Add(GraphType.GroupHeatStressGraph);
                            res.Add(GraphType.GroupDailyHeatStressGraph);
                            res.Add(GraphType.GroupConsistencyGraph);
                            break;
                    }
                    break;
                // The Finishing plan uses its own graph types and is the only plan that returns
                // anything for Branch.
                case ApplicationPlan.Finishing://גרפים בחבילת שימוש פיניש
                    switch (entityType)
                    {
                        case EntityTypes.Cow:
                        case EntityTypes.Male:
                            res.Add(GraphType.FinishingHealthGraph);
                            break;
                        case EntityTypes.Branch:
                            res.Add(GraphType.BranchHeatStressGraph);
                            break;
                        case EntityTypes.Group:
                            res.Add(GraphType.FinishingGroupDailyHeatStressGraph);
                            break;
                    }
                    break;
                // With no plan set, only Cow and YoungStock get the reproduction graph; groups get
                // nothing.
                case ApplicationPlan.None: //גרפים בחבילת שימוש לא הוגדרה
                    if (entityType == EntityTypes.Cow || entityType == EntityTypes.YoungStock)
                        res.Add(GraphType.RepoductionGraph);
                    break;
                default:
                    // Any plan value not listed is logged and produces an empty list.
                    AppServices
                        .GetIocDependcy<ILogService>()
                        .LogInfoAndBreak($"Missing Unknown GraphTypes of ApplicationPlan {entityApplicationPlan}, EntityTypes {entityType}");
                    break;
            }

            return res;
        }

        /// <summary>
        /// האם גרף הבקר/מגדלת אמור לעמוד
        /// </summary>
        /// <param name="entityApplicationPlan"></param>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public bool IsAnimalGraphTabVisible(ApplicationPlan entityApplicationPlan, EntityTypes entityType)
        {
            // The tab is visible whenever the plan yields at least one graph; for example,
            // Finishing with YoungStock yields none, so it returns false.
            var res = GetGraphTypes(entityApplicationPlan, entityType);
            return res.Any();
        }

        /// <summary>
        /// האם גרף הקבוצות אמור לעמוד
        /// </summary>
        /// <param name="entityApplicationPlan"></param>
        /// <returns></returns>
        public bool IsGroupTabsVisible(ApplicationPlan entityApplicationPlan)
        {
            // Only Premium and Finishing show group tabs, even though GetGraphTypes also returns
            // group graphs for Starter, Advanced and YoungStock.
            return entityApplicationPlan == ApplicationPlan.Premium || entityApplicationPlan == ApplicationPlan.Finishing;
        }

        /// <summary>
        /// האם המערכת בהשהיה
        /// </summary>
        public bool IsSuspendMode
        {
            get
            {
                // Missing login data compares as not equal, so the result is false.
                return LoginService.LoginData?.ServerStatus == SystemState.Suspend;
            }
        }

        /// <summary>
        /// מציג הודעת שגיאה של השעייה
        /// </summary>
        public void ShowSuspendModeMessage()
        {
            AppServices.GetIocDependcy<INotifyUserProvider>().ShowError(TextSourceValueConverter.Instance.GetTranslation("AboutView_SuspendedTitle"), TextSourceValueConverter.Instance.GetTranslation("AboutView_SuspendedMessage"));
        }

        /// <summary>
        /// האם משתמש יכול להפעיל גרסת פרימיום
        /// </summary>
        public bool IsUserCanActivatePremiumTrial()
        {
            // The null-conditional chain makes missing login data, user or role return false
            // rather than throw.
            var role = LoginService?.LoginData?.User?.FarmRole;
            return (role != null && (role == FarmRole.FarmManager || role == FarmRole.Admin));
        }

        /// <summary>
        /// שיטה הבודקת האם יש תמיכה בשיטת מכירה בינלאומית
        /// </summary>
        /// <param name="herds"></param>
        public void InitSupportThirdPartySearchPrefix(List<string> herds)
        {
            // Each call overwrites the flag: a non-empty herd list turns support on, and a null or
            // empty list turns it off. The flag is false until this method is first called.
            IsThirdPartySearchSupported = herds.IsNotNullOrEmpty();
        }

        /// <summary>
        /// סוג חבבילה בהתאם לטייפ של בייסמודל
        /// </summary>
        public ApplicationPackage ApplicationPackage { get; private set; }

        /// <summary>
        /// האם יש תמיכה בחבילת פיניש
        /// </summary>
        public bool HasFinishingPackage => ApplicationPackage == ApplicationPackage.Finishing || ApplicationPackage == ApplicationPackage.Coexist;

        /// <summary>
        /// האם זו חבילת פיניש
        /// </summary>
        public bool IsFinishingPackage => ApplicationPackage == ApplicationPackage.Finishing;

        /// <summary>
        /// שיטה הקובעת את מצב האפליקצייה
        /// </summary>
        /// <param name="bizModeModel"></param>
        public void InitBeefApplicationMode(BizModeModel bizModeModel)
        {
            // A null model leaves ApplicationPackage at whatever value it already had.
            if (bizModeModel == null)
                return;

            // For example, plan Premium with finishing bundle Finishing gives Coexist, and plan
            // None with Finishing gives Finishing. Any finishing bundle other than Finishing gives
            // Breeding. HasFinishingPackage is true for both Finishing and Coexist, while
            // IsFinishingPackage is true only for Finishing.
            if (bizModeModel.ApplicationBundle != ApplicationPlan.None && bizModeModel.FinishingApplicationBundle == ApplicationPlan.Finishing)
                ApplicationPackage = ApplicationPackage.Coexist;
            else if (bizModeModel.FinishingApplicationBundle == ApplicationPlan.Finishing)
                ApplicationPackage = ApplicationPackage.Finishing;
            else
                ApplicationPackage = ApplicationPackage.Breeding;
        }

        /// <summary>
        /// מעדכן פרמטרים בקישור
        /// </summary>
        /// <param name="link"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public string FillUrlParameters(string link, string origin)
        {
            var localizationService = AppServices.GetIocDependcy<ILocalizationService>();

            // A null link becomes an empty string, so the result is never null.
            link = link ?? "";
            // Replace substitutes every occurrence of the token, not only the first.
            if (link.Contains("[DEVICE]"))
            {
                link = link.Replace("[DEVICE]", "Mobile");
            }

            // When no origin is given, the [ORIGIN] token is left in the link unchanged.
            if (link.Contains("[ORIGIN]") && !string.IsNullOrEmpty(origin))
            {
                link = link.Replace("[ORIGIN]", origin);
            }

            if (link.Contains("[LOCALE]"))
            {
                // [LOCALE] receives the full user language code, while [LANG] below receives only
                // its two-letter form.
                link = link.Replace("[LOCALE]", localizationService.UserLanguageCode);
            }

            if (link.Contains("[LANG]"))
            {
                link = link.Replace("[LANG]", localizationService.GetTwoDigitOfUserLanguageCode());
            }

            return link;
        }

        /// <summary>
        /// האם יש הרשאות אדמין או מנהל חווה
        /// </summary>
        public bool IsAdminOrFarmManager()
        {
            // Unlike IsUserCanActivatePremiumTrial, this accesses LoginData and User without null
            // checks, so both must be set before calling; the same holds for the two role checks
            // below.
            var userRole = LoginService.LoginData.User.FarmRole;
            switch (userRole)
            {
                case FarmRole.FarmManager:
                case FarmRole.Admin:
                // SuperUser counts here, although the premium-trial check accepts only FarmManager
                // and Admin.
                case FarmRole.SuperUser:
                    return true;
                default:
                    return false;
            }
        }

        public bool IsLedTaskAvailableForUser()
        {
            var userRole = LoginService.LoginData.User.FarmRole;
            // Works as a deny list: the four listed roles get false, and every other role,
            // including any role not named here, gets true.
            switch (userRole)
            {
                case FarmRole.Null:
                case FarmRole.Farmer:
                case FarmRole.Thirdparty:
                case FarmRole.Trial:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// בודק האם המשתמש בבסיס מרשה הרשאת עדכון לחווה או אחד מהבסיסים שלה
        /// </summary>
        /// <returns></returns>
        public bool IsFarmUpdatePermitted()
        {
            var userRole = LoginService.LoginData.User.FarmRole;
            // Works as an allow list: only the five listed roles may update; Admin and SuperUser
            // get false.
            switch (userRole)
            {
                case FarmRole.FarmManager:
                case FarmRole.Farmer:
                case FarmRole.AreaManager:
                case FarmRole.Ultrasound:
                case FarmRole.SelectedZvs:
                    return true;
                default:
                    return false;
            }
            
        }
    }
}
