/*
 * Base for chart event points, holding only the tooltip text shared by cow and group events.
 */
namespace ObroMex.Core.Models.Chart
{
    public class EventGraphModel
    {
        public string Tooltip { get; set; }
    }
}
