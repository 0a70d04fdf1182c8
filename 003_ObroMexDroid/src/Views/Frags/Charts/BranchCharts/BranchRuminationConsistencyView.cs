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
using ObroMex.Droid.Views.Frags.Charts.GroupCharts;

namespace ObroMex.Droid.Views.Frags.Charts.BranchCharts
{
    /// <summary>
    /// Branch rumination consistency chart, which shows no annotations.
    /// </summary>
    public class BranchRuminationConsistencyView : BaseGroupConsistencyView
    {
        public override GraphType GraphType => GraphType.BranchRuminationConsistency;
        

        protected override Task AddAnnotations()
        {
            return Task.CompletedTask;
        }
    }
}
