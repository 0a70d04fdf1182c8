/*
 * Sets up the group rumination consistency chart on BaseGroupConsistencyView. It sets the graph
 * type, loads annotations through InitAnnotations, and opens the primary axis on its later half.
 */
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Droid.Views.Frags.Charts.Controls;
using Com.Syncfusion.Charts;

namespace ObroMex.Droid.Views.Frags.Charts.GroupCharts
{
    public class RuminationConsistencyView : BaseGroupConsistencyView
    {
        public override GraphType GraphType => GraphType.GroupConsistencyGraph;

        protected override async Task AddAnnotations()
        {
            await InitAnnotations(ChartVm.AnnotationWrappers.Value, true).ConfigureAwait(false);
        }

        public override SFZoomBehavior AddPanAndZoomBehavior()
        {
            var zoomPan = base.AddPanAndZoomBehavior();
            // A ZoomFactor of 0.5 at a ZoomPosition of 0.5 shows the axis from its midpoint to its
            // end.
            Chart.PrimaryAxis.ZoomFactor = .5;
            Chart.PrimaryAxis.ZoomPosition = .5;
            return zoomPan;
        }
    }
}
