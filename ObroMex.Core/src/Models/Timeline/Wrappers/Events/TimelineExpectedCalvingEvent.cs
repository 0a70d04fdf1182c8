/*
 * Expected-calving marker; BuildLabels gives it a label spanning both its neighbours.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineExpectedCalvingEvent : BaseTimelineEvent
    {
        public int LactationNumber { get; set; }
    }
}
