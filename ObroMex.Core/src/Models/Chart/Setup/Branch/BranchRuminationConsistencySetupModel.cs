/*
 * Branch rumination-consistency chart setup; its Series holds display setups for average daily
 * rumination and for its variability.
 */
namespace ObroMex.Core.Models.Chart.Setup.Branch
{
    public class BranchRuminationConsistencySetupModel : BaseSetupModel
    {
        public BranchRuminationConsistencySetupSeries Series { get; set; }
    }

    public class BranchRuminationConsistencySetupSeries
    {
        public SetupInfoModel AverageDailyRumination { get; set; }

        public SetupInfoModel VariabilityOfDailyRumination { get; set; }
    }
}
