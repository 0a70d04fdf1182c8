/*
 * Chart setting for the expected-calving graph that turns the setup's pregnant and bred sub-setups
 * into setup-list rows and legend entries. Both outputs come out empty unless the setup model and
 * both sub-setups are non-null, and when filled they always list Pregnant before Bred.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Chart.ExpectedCalving;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels.Chart;
using ObroMex.Core.Infra.ExtensionMethods;
using System.Collections.Generic;

namespace ObroMex.Core.ViewModels.ExpectedCalving.Chart
{
    public class ExpectedCalvingSettingViewModel : ChartSettingViewModel<ExpectedCalvingSetup>
    {
        /// <summary>
        /// This chart contributes no selected-series text.
        /// </summary>
        public override string GetSelectedSeriesString()
        {
            return string.Empty;
        }

        public override List<SetupInfoWrapper> GetSeriesInfoWrapper()
        {
            var result = new List<SetupInfoWrapper>();

            if (ProtectedSetupModel != null && ProtectedSetupModel.PregnantSetup != null && ProtectedSetupModel.BredSetup != null)
            {
                // Each row gets its localized label, an icon name and a hex colour. Pregnant is
                // added first and bred second, which fixes their order in the setup list.
                GetSetupInfoWrapper(result, ProtectedSetupModel.PregnantSetup, GetTextSource("ExpectedCalvingChartSetupView_SeriesPregnant"), "effective_breeding", "#1999D6");
                GetSetupInfoWrapper(result, ProtectedSetupModel.BredSetup, GetTextSource("ExpectedCalvingChartSetupView_SeriesBred"), "breeding", "#819E3D");
            }

            return result;
        }

        public override void BuildLegend()
        {
            var items = new List<ChartLegendItem>();

            if (ProtectedSetupModel != null && ProtectedSetupModel.PregnantSetup != null && ProtectedSetupModel.BredSetup != null)
            {
                ChartHelper.AddChartLegend(items, ProtectedSetupModel.PregnantSetup, SeriesNames.Pregnant);
                ChartHelper.AddChartLegend(items, ProtectedSetupModel.BredSetup, SeriesNames.Bred);
            }
            LegendItems = items;
        }

        /// <summary>
        /// Ties this setting to the same graph key the chart view model uses for its settings
        /// cache.
        /// </summary>
        public override GraphType ChartGraphType => GraphType.ExpectedCalving;
    }
}
