/*
 * Text and drawn angle of the day-count label between two markers.
 */
namespace ObroMex.Core.Models.Timeline.Wrappers.Events
{
    public class TimelineLabel
    {
        public string Text { get; set; }
        public float  Position { get; set; }
    }
}
