/*
 * Finishing group summary that adds a localized branch name and an age-or-entry average.
 */
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.Models.Group.Finishing
{
    public class GroupCardFinsihginModel : BaseGroupCardModel
    {
        public DynamicLocalizationModel BranchName { get; set; }
        public double AverageAgeOrEntry { get; set; }
        public string AverageAgeOrEntryCalculationName { get; set; }
    }
}
