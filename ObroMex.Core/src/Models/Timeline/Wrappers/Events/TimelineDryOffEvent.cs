/*
 * Dry-off marker, shown as not passed when IsExpectedDryOffPassed is true.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineDryOffEvent : BaseTimelineEvent
    {
    }
}
