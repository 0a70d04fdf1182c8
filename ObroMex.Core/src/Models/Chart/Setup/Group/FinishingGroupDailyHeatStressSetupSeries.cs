/*
 * Same series entries as the group daily heat stress setup, with nothing added.
 */
namespace ObroMex.Core.Models.Chart.Setup.Group
{
    public class FinishingGroupDailyHeatStressSetupSeries: GroupDailyHeatStressSetupSeries
    {
    }
}
