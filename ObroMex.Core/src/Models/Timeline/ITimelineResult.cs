namespace ObroMex.Core.Models.Timeline
{
    /// <summary>
    /// Marks a timeline result (breeding or finishing) that the timeline is drawn from.
    /// </summary>
    public interface ITimelineResult
    {
    }
}
