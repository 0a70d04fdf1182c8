/*
 * Start-of-background marker that TimelineWrapper adds to finishing timelines.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineStartBackgroundEvent : BaseTimelineEvent
    {
    }
}
