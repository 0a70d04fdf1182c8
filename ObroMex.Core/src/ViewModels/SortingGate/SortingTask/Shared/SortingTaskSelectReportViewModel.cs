/*
 * Lets the user pick which report a sorting task produces and whether its filter applies, and
 * writes the choice into the parent's SortingTaskModel. SetReports builds the dropdown from the
 * given reports with a hint entry first and preselects the task's current report. Selecting an
 * entry stores its name, refreshes the filter fields through SetReport and asks the parent to
 * validate. Only the first filter of a report drives ShowFilter, the filter caption, its
 * editability and its default.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public class SortingTaskSelectReportViewModel : BaseViewModel<InitParams>, ISortingTaskSelectReportViewModel
    {
        #region data members

        private readonly ISortingTaskViewModel _sortingTaskViewModel;

        private List<SortingReportModel> _reports;

        private SelectItemModel<SortingReportModel> _reportSelectedItem;

        public SelectItemModel<SortingReportModel> ReportSelectedItem
        {
            get => _reportSelectedItem;

            set
            {
                SetProperty(ref _reportSelectedItem, value);

                // The hint entry has a non-null model whose Name is SortingReportType.Null, so
                // picking it also writes Null into Report. A null selection, as when SetReports
                // finds no match, leaves the model untouched.
                if (_reportSelectedItem?.Model != null)
                {
                    _sortingTaskViewModel.SortingTaskModel.Report = _reportSelectedItem.Model.Name;
                    SetReport();
                    _sortingTaskViewModel.ValidateSave();
                }
            }
        }

        private ObservableCollection<SelectItemModel<SortingReportModel>> _reportsItemsSource;

        public ObservableCollection<SelectItemModel<SortingReportModel>> ReportsItemsSource
        {
            get => _reportsItemsSource;
            set => SetProperty(ref _reportsItemsSource, value);
        }

        private bool _showFilter;

        public bool ShowFilter
        {
            get => _showFilter;
            set => SetProperty(ref _showFilter, value);
        }

        private bool _withReportFilter;

        public bool WithReportFilter
        {
            get => _withReportFilter;
            set => SetProperty(ref _withReportFilter, value);
        }

        private string _reportFilter;

        public string ReportFilter
        {
            get => _reportFilter;
            set => SetProperty(ref _reportFilter, value);
        }

        private bool _isReportFilterEnabled;

        public bool IsReportFilterEnabled
        {
            // Reads as disabled for past shifts, whatever value was assigned.
            get => !_sortingTaskViewModel.SortingTaskModel.IsPastShift && _isReportFilterEnabled;
            set => SetProperty(ref _isReportFilterEnabled, value);
        }

        #endregion data members

        public SortingTaskSelectReportViewModel(ISortingTaskViewModel sortingTaskViewModel)
        {
            _sortingTaskViewModel = sortingTaskViewModel;
        }

        #region actions

        public void SetReports(List<SortingReportModel> reports)
        {
            // A null list is treated as empty, so the dropdown then holds only the hint entry.
            _reports = reports ?? new List<SortingReportModel>();

            var reportsItemsSource = SearchHelper.GetSelectItemsSource(_reports,
                r => TextSource[r.Name.ToString()]);

            reportsItemsSource.Insert(0,
                new SelectItemModel<SortingReportModel>
                {
                    Model = new SortingReportModel { Name = Enums.SortingReportType.Null },
                    Caption = TextSource["SortingReportHint"]
                });

            ReportsItemsSource =
                new ObservableCollection<SelectItemModel<SortingReportModel>>(reportsItemsSource);

            ReportSelectedItem = ReportsItemsSource.FirstOrDefault(p =>
                p.Model != null && p.Model.Name == _sortingTaskViewModel.SortingTaskModel.Report);
        }

        public void SetReport()
        {
            // This needs SetReports to have stored _reports first. The hint entry is not in
            // _reports, so choosing it finds no report, and ShowFilter and IsReportFilterEnabled
            // become false.
            var report = _reports.FirstOrDefault(r => r.Name == _sortingTaskViewModel.SortingTaskModel.Report);

            ShowFilter = report?.Filter != null && report.Filter.Count > 0;

            ReportFilter = TextSource[report?.Filter?.FirstOrDefault()?.Code.ToString()];
            IsReportFilterEnabled = report?.Filter?.FirstOrDefault()?.Editable ?? false;

            var defaultValue = report?.Filter?.FirstOrDefault()?.Default ?? false;
            // A filter that is already on in the task stays on. Otherwise the report's default
            // applies; for example, Filter false with a default of true gives true.
            WithReportFilter = _sortingTaskViewModel.SortingTaskModel.Filter ? _sortingTaskViewModel.SortingTaskModel.Filter : defaultValue;
        }

        #endregion actions

        #region commands

        private ICommand _withReportFilterCommand;

        /// <summary>
        /// Copies the bound toggle into the task's Filter flag.
        /// </summary>
        public ICommand WithReportFilterCommand =>
            _withReportFilterCommand = _withReportFilterCommand ?? new
                MvxCommand(() =>
                {
                    _sortingTaskViewModel.ValidateSave();
                    _sortingTaskViewModel.SortingTaskModel.Filter = WithReportFilter;
                });

        #endregion commands
    }
}
