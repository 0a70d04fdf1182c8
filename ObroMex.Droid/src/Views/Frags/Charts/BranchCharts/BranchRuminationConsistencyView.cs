/*
 * Reuses the consistency base view's data loading unchanged, and only changes the graph type it
 * reports and makes annotation loading do nothing.
 */
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart.Enums;
using Com.Syncfusion.Charts;
using ObroMex.Droid.Views.Frags.Charts.GroupCharts;

namespace ObroMex.Droid.Views.Frags.Charts.BranchCharts
{
    /// <summary>
    /// Branch rumination consistency chart, which shows no annotations.
    /// </summary>
    public class BranchRuminationConsistencyView : BaseGroupConsistencyView
    {
        public override GraphType GraphType => GraphType.BranchConsistencyGraph;
        

        protected override Task AddAnnotations()
        {
            // An already completed task is returned, so awaiting it finishes at once.
            return Task.CompletedTask;
        }
    }
}
