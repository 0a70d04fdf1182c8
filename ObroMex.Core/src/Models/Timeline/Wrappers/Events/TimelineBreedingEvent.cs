/*
 * Breeding marker; TimelineWrapper picks its image from the pregnancy-check result.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineBreedingEvent : BaseTimelineEvent
    {
    }
}
