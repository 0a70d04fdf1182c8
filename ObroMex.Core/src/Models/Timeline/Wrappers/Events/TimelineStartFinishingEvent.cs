/*
 * Start-of-finishing marker that TimelineWrapper adds to finishing timelines.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineStartFinishingEvent : BaseTimelineEvent
    {
    }
}
