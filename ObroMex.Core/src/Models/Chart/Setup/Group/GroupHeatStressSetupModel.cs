/*
 * Setup for the group heat stress chart: the events setup plus the current-value series setup.
 */
namespace ObroMex.Core.Models.Chart.Setup.Group
{
    public class GroupHeatStressSetupModel : BaseSetupModel
    {
        public GroupHeatStressSetupSeries Series { get; set; }
    }
}
