/*
 * Setup for the group daily heat stress chart: the events setup plus the daily series setup.
 */
namespace ObroMex.Core.Models.Chart.Setup.Group
{
    public class GroupDailyHeatStressSetupModel : BaseSetupModel
    {
        public GroupDailyHeatStressSetupSeries Series { get; set; }
    }
}
