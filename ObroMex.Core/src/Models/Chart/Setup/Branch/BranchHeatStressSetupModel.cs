/*
 * Branch heat-stress chart setup; its Series holds one display setup each for average daily
 * rumination, eating and panting.
 */
namespace ObroMex.Core.Models.Chart.Setup.Branch
{
    public class BranchHeatStressSetupModel : BaseSetupModel
    {
        public BranchHeatStressSetupSeries Series { get; set; }
    }

    public class BranchHeatStressSetupSeries
    {
        public SetupInfoModel AverageDailyRumination { get; set; }

        public SetupInfoModel AverageDailyEating { get; set; }

        public SetupInfoModel AverageDailyPanting { get; set; }
    }
}
