/*
 * A plain indexed name and value pair, with no behavior.
 */
namespace ObroMex.Core.Models.System
{
    public class AnalyticHeader
    {
        public int    Index { get; set; }
        public string Name  { get; set; }
        public string Value { get; set; }
    }
}
