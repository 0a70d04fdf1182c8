/*
 * Lists what a sorting report view can be ordered by: reason, group or animal number.
 */
namespace ObroMex.Core.Enums
{
    public enum SortingReportViewByOption
    {
        SortingReason,

        Group,

        AnimalNumber
    }
}
