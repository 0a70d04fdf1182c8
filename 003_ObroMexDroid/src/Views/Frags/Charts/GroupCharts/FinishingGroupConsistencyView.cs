using System.Threading.Tasks;
using ObroMex.Core.Exceptions;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Infra.Logging;
using ObroMex.Core.Infra.Managers.Exceptions;
using ObroMex.Core.Models.Chart.Annotation;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Translate;
using ObroMex.Core.ViewModels.Base.Chart;
using ObroMex.Droid.Utilities;
using Com.Syncfusion.Charts;

namespace ObroMex.Droid.Views.Frags.Charts.GroupCharts
{
    /// <summary>
    /// Consistency chart for finishing groups; only the graph type and annotations differ from the
    /// consistency base view.
    /// </summary>
    public class FinishingGroupConsistencyView : BaseGroupConsistencyView
    {
        public override GraphType GraphType => GraphType.FinishingGroupConsistency;

        protected override async Task AddAnnotations()
        {
            await InitAnnotations(ChartVm.AnnotationWrappers.Value, true).ConfigureAwait(false);
        }
    }
}
