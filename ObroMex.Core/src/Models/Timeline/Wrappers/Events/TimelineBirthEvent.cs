/*
 * Birth-date marker that TimelineWrapper adds with the "birth" image.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineBirthEvent : BaseTimelineEvent
    {
    }
}
