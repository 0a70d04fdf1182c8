/*
 * Breeding group summary that adds branch name, heat threshold and herd averages.
 */
namespace ObroMex.Core.Models.Group.Breeding
{
    public class GroupCardBreedingModel : BaseGroupCardModel
    {
        public string BranchName { get; set; }
        public int HeatIndexThreshold { get; set; }
        public double AverageLactationNumber { get; set; }
        public double AverageDaysPregnant { get; set; }
        public double PercentagePregnant { get; set; }
        public double AverageDIMAge { get; set; }
        public string AverageDIMAgeCalculationName { get; set; }
    }
}
