/*
 * Lets a sorting task pick a report. It holds observable selectable report items and the chosen
 * one, and a text report filter with visibility, enabled and on flags and a command tied to
 * WithReportFilter. Separate steps load the reports and set the selection.
 */
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public interface ISortingTaskSelectReportViewModel
    {
        SelectItemModel<SortingReportModel> ReportSelectedItem { get; set; }

        ObservableCollection<SelectItemModel<SortingReportModel>> ReportsItemsSource { get; set; }

        bool ShowFilter { get; set; }

        bool WithReportFilter { get; set; }

        string ReportFilter { get; set; }

        bool IsReportFilterEnabled { get; set; }

        void SetReport();

        void SetReports(List<SortingReportModel> reports);

        ICommand WithReportFilterCommand { get; }
    }
}
