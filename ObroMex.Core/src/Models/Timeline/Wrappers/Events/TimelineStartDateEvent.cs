/*
 * Calving start marker for breeding timelines of non-heifers, numbered by lactation.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineStartDateEvent : BaseTimelineEvent
    {
    }
}
