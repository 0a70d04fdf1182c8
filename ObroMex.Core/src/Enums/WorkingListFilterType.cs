/*
 * Lists the working list filters, such as cows for AI, active distress or unassigned tags.
 */
namespace ObroMex.Core.Enums
{
    public enum WorkingListFilterType
    {
        CowsForAI,

        MarkedHealthIssue,

        ActiveDistress,

        UnassignedTags
    }
}
