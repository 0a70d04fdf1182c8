/*
 * Contract for a chart setup editor. It holds a setup model of type T, builds legend and series
 * info, loads setup from JSON, tracks changes and can reset to the original.
 */
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Models.Chart.Setup;

namespace ObroMex.Core.ViewModels.Chart
{
    /// <summary>
    /// The out modifier lets an instance for a derived setup type be used where a base type
    /// argument is expected.
    /// </summary>
    public interface IChartSettingViewModel<out T>
    {
        List<ChartLegendItem> LegendItems { get; set; }

        T ProtectedSetupModel { get; }

        GraphType ChartGraphType { get; }

        bool HasSetup { get; }

        string GetSelectedSeriesString();

        void SetSetupModel(BaseSetupModel setupModel);

        void BuildLegend();

        List<SetupInfoWrapper> GetSeriesInfoWrapper();

        Task Copy();

        bool SetData(string json);

        bool DidDataChange();


        void ResetToOriginal();
    }
}
