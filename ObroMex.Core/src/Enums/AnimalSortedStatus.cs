/*
 * Whether an animal was sorted, not sorted, or is uncertain.
 */
namespace ObroMex.Core.Enums
{
    public enum AnimalSortedStatus
    {
        Sorted, NotSorted, Uncertain
    }
}
