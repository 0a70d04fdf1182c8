/*
 * Sorting report filters with explicit values 0 to 4, so members keep their numbers even if
 * reordered.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.SortingGate
{
    [DefaultValue(SortingReportFilterType.Null)]
    public enum SortingReportFilterType
    {
        Null = 0,
        CowsForAI = 1,
        MarkedHealthIssue = 2,
        UnassignedTags = 3,
        ActiveDistress = 4
    }
}
