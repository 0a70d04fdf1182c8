/*
 * Chart kinds with explicitly pinned values from None (0) to ExpectedCalving (13), so reordering
 * or adding members leaves existing numbers unchanged.
 */
using System;

namespace ObroMex.Core.Models.Chart.Enums
{
    [Flags]
    public enum GraphType
    {
        None = 0,
        RepoductionGraph = 1,
        HealthGraph = 2,
        ActivityGraph = 3,
        RuminationGraph = 4,
        GroupConsistencyGraph = 5,
        GroupHeatStressGraph = 6,
        GroupDailyHeatStressGraph = 7,
        BranchHeatStressGraph = 8,
        BranchConsistencyGraph = 9,
        FinishingHealthGraph = 10,
        FinishingGroupConsistencyGraph = 11,
        FinishingGroupDailyHeatStressGraph = 12,
        ExpectedCalving = 13
    }
}
