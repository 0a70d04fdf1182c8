/*
 * Identifies which chart to load: the cow's id and the graph type.
 */
using Newtonsoft.Json;
using ObroMex.Core.Models.Chart.Enums;

namespace ObroMex.Core.Models.Chart
{
    public class GraphModel
    {
        public int CowId { get; set; }
        public GraphType GraphId { get; set; }
    }
}
