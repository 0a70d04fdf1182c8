/*
 * Setup for the finishing group daily heat stress chart: the events setup plus its series setup.
 */
namespace ObroMex.Core.Models.Chart.Setup.Group
{
    public class FinishingGroupDailyHeatStressSetupModel : BaseSetupModel
    {
        public FinishingGroupDailyHeatStressSetupSeries Series { get; set; }
    }
}
