/*
 * Shared data for one timeline marker; TimelineWrapper fills the day counts, angles, passed flag
 * and label.
 */
using System;

namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public abstract class BaseTimelineEvent
    {
        public DateTime EventDate { get; set; }

        public float DaysFromFirstEvent  { get; set; }
        public float DaysFromPreviusEvent { get; set; }
        /// <summary>
        /// Degrees along the arc from its start; ReleativePositionAngle adds StartAngle and wraps
        /// past 360.
        /// </summary>
        public float AbsolutePositionAngle { get; set; }
        public float ReleativePositionAngle { get; set; }
        public string ImagePath    { get; set; }
        public bool Passed { get; set; }
        public int Number { get; set; }

        public TimelineLabel    EventLabel     { get; set; }
    }
}
