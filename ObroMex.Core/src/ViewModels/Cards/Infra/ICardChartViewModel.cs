/*
 * Contract for a chart shown inside a card. It keeps the graph types that can be chosen and the
 * one selected, loading and data flags, legend items and the active chart setting. It exposes
 * steps that set the possible graph types, apply a refresh message as local setup, resolve the
 * current setting, fetch the graph result and update or clear legend entries by value, date and
 * series.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.ViewModels.Chart;
using ObroMex.Core.Models.Chart.Setup;

namespace ObroMex.Core.ViewModels.Cards.Infra
{
     public interface ICardChartViewModel
    {
        string CategoryValue { get; set; }

        bool IsVisibleSelectedGraphView { get; set; }

        bool HasData { get; set; }

        bool IsLoading { get; set; }

        bool NavigateToSetup { get; set; }

        GraphType InitGraphValue { get; set; }

        ChartTypeItem SelectedGraph { get; set; }

        List<ChartTypeItem> GraphTypesItems { get; set; }

        List<ChartLegendItem> LegendItems { get; set; }

        /// <summary>
        /// IChartSettingViewModel is covariant in T, so a setting built for a reference-type
        /// subclass of BaseSetupModel can be stored here.
        /// </summary>
        IChartSettingViewModel<BaseSetupModel> CurrentChartSetting { get; set; }

        Action<string> SetLeftTextToolbar { get; }
        GraphResultModel GraphResult { get; }

        ICommand SetChartTypeCommand { get; }
        
        ICommand SetupCommand { get; }

        void SetPossibleGraphTypes();

        Task SetChartType(ChartTypeItem item);

        void SetLocalSetup(RefreshMessage setupMessage);

        Task SetCurrentChartSetting();

        Task SetGraphResult();

        void UpdateLegend(string val, DateTime date, SeriesNames seriesName, bool isWarning);
        void ClearLegendData();
    }
}
