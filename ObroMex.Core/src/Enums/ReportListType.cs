/*
 * Report list kinds: animals, groups, culled animals or branches.
 */
namespace ObroMex.Core.Enums
{
    public enum ReportListType
    {
        AnimalList,
        GroupList,
        CulledList,
        BranchList
    }
}
