/*
 * Cow chart response: the shared series data plus a list of cow event points.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Chart
{
    public class CowGraphResultModel : GraphResultModel
    {
        public List<CowEventGraphModel> EventsSeries { get; set; }
    }
}
