/*
 * Herd-entry marker, used on finishing timelines when no birth date exists.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineHerdEntryEvent : BaseTimelineEvent
    {
    }
}
