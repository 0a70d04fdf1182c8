/*
 * Supplies the text and commands for a plan teaser tied to one report category. The constructor
 * looks up all three texts through the shared translation converter, so they follow the language
 * active at that moment. The caller assigns the commands afterward.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Infra.Interface;
using ObroMex.Core.Models.Reports.Enums;
using System.Windows.Input;

namespace ObroMex.Core.Models.Reports
{
    public class ReportTeaserModel : ITemplate
    {
        public ReportTeaserModel(ReportCategory category, bool canActivePremiumTrial)
        {
            Category = category;
            CanActivePremiumTrial = canActivePremiumTrial;
            // The key is built from the enum member name, so a category X looks up
            // "XApplicationPlanTeaser".
            Title = Converters.TextSourceValueConverter.Instance.GetTranslation($"{category}ApplicationPlanTeaser");
            LearnMoreTranslation = Converters.TextSourceValueConverter.Instance.GetTranslation($"LearnMore");
            StartFreeTrailTranslation = Converters.TextSourceValueConverter.Instance.GetTranslation($"StartFreeTrail");
        }

        public ReportCategory Category { get; set; }

        public bool CanActivePremiumTrial { get; }

        public string Title { get; set; }

        public string LearnMoreTranslation { get; set; }

        public ICommand ClickLearnMoreCommand { get; set; }

        public string StartFreeTrailTranslation { get; set; }

        public ICommand ClickStartPermiumTrailCommand { get; set; }
    }
}
