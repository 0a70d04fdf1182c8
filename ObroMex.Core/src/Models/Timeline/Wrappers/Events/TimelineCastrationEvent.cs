/*
 * Castration-date marker that TimelineWrapper adds only to finishing timelines.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineCastrationEvent : BaseTimelineEvent
    {
    }
}
