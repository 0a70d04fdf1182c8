/*
 * Group chart response: the shared series data plus a list of group event points.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Chart
{
    public class GroupGraphResultModel : GraphResultModel
    {
        public List<GroupEventGraphModel> EventsSeries { get; set; }
    }
}
