/*
 * Marks the current moment; each TimelineWrapper creates one from DateTime.Now.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineTodayEvent : BaseTimelineEvent
    {
    }
}
