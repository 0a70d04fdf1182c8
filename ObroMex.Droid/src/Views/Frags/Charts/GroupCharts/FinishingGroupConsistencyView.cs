/*
 * Sets up the finishing group consistency chart. BaseGroupConsistencyView supplies the chart, and
 * this class only sets the graph type and loads annotations through InitAnnotations, with no
 * pan/zoom override.
 */
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart.Enums;
using Com.Syncfusion.Charts;

namespace ObroMex.Droid.Views.Frags.Charts.GroupCharts
{
    public class FinishingGroupConsistencyView : BaseGroupConsistencyView
    {
        public override GraphType GraphType => GraphType.FinishingGroupConsistencyGraph;

        protected override async Task AddAnnotations()
        {
            await InitAnnotations(ChartVm.AnnotationWrappers.Value, true).ConfigureAwait(false);
        }
    }
}
