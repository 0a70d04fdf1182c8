/*
 * Drives a dialog that adds a report-based entry to a working list or edits one, and passes the
 * result to the parent of type T through AddItem or EditItem. The constructor turns the given
 * reports into selectable items keyed by report Id and picks New or Edit mode from whether an item
 * is passed. Selecting a report fills the filter fields from that report's first filter through
 * SetReportFilter, or hides them when it has none. Applying copies the selected report, the filter
 * checkbox and the beep count into a new or updated item and raises OnDismiss.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.WorkingList;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.WorkingList.Dialogs
{
    public class WorkingListAddReportViewModel<T> : BaseViewModel<InitParams>, IDialogViewModel where T : IWorkingListAddClient
    {
        #region Events  
        public delegate void DismissDialogDelegate();

        public event DismissDialogDelegate OnDismiss;
        #endregion
        #region Private
        #region Variables
        /// <summary>
        /// Set once in the constructor; chooses between AddItem and EditItem in OnApply.
        /// </summary>
        private readonly ViewMode _viewMode;

        private T _parent;
        #endregion

        #region Fields
        /// <summary>
        /// Each entry keeps the report as Model, its Id as Index and its Name as Caption; OnApply
        /// reads Index and Caption back as ReportId and ReportName.
        /// </summary>
        private ObservableCollection<SelectItemModel<WorkingListReportModel>> _reportsItemsSource;
        private SelectItemModel<WorkingListReportModel> _reportSelectedItem;
        private string _reportFilterText;
        private bool _reportFilterChecked;
        private bool _reportFilterEnabled;
        private bool _showReportFilter;
        private ICommand _applyCommand;
        #endregion
        #endregion

        #region Public

        #region Variables
        #endregion
        #region Properties
        /// <summary>
        /// Null in New mode; in Edit mode it holds workingListItem.Copy(), which OnApply updates.
        /// </summary>
        public WorkingListItemModel WorkingListItem { get; }
        public bool IsOpen { get; private set; }
        public WorkingListBeepsViewModel WorkingListBeepsViewModel { get; set; }

        public ObservableCollection<SelectItemModel<WorkingListReportModel>> ReportsItemsSource
        {
            get => _reportsItemsSource;
            set => SetProperty(ref _reportsItemsSource, value);
        }
        public SelectItemModel<WorkingListReportModel> ReportSelectedItem
        {
            get => _reportSelectedItem;
            set
            {
                SetProperty(ref _reportSelectedItem, value);
                // A null selection, or one without a Model, leaves the previous filter fields
                // unchanged.
                if (_reportSelectedItem?.Model != null)
                {
                    SetReportFilter();
                }
            }
        }
        public string ReportFilterText
        {
            get => _reportFilterText;
            set => SetProperty(ref _reportFilterText, value);
        }
        public bool ReportFilterChecked
        {
            get => _reportFilterChecked;
            set => SetProperty(ref _reportFilterChecked, value);
        }
        public bool ReportFilterEnabled
        {
            get => _reportFilterEnabled;
            set => SetProperty(ref _reportFilterEnabled, value);
        }
        public bool ShowReportFilter
        {
            get => _showReportFilter;
            set => SetProperty(ref _showReportFilter, value);
        }

        private void SetReportFilter()
        {
            if (ReportSelectedItem == null) return;
            // Only the first filter of a report is shown and applied.
            var filter = ReportSelectedItem.Model.Filters?.FirstOrDefault();
            if (filter == null)
            {
                // A report without filters clears and hides the filter row, so SpecialFilters is
                // saved as false.
                ReportFilterText = "";
                ReportFilterChecked = false;
                ReportFilterEnabled = false;
                ShowReportFilter = false;
            }
            else
            {
                // The caption is looked up in TextSource using the filter's FilterName as a
                // string.
                ReportFilterText = TextSource[filter.FilterName.ToString()];
                ReportFilterChecked = filter.IsOn;
                ReportFilterEnabled = filter.IsEditable;
                ShowReportFilter = true;
            }
        }
        public ICommand ApplyCommand => _applyCommand ?? (_applyCommand = new MvxCommand(OnApply));
        #endregion
        #endregion
        public WorkingListAddReportViewModel(T parent, WorkingListItemModel workingListItem, List<WorkingListReportModel> reports)
        {
            _parent = parent;

            // Select is called on reports directly, so it must not be null; an empty list gives an
            // empty source.
            ReportsItemsSource = new ObservableCollection<SelectItemModel<WorkingListReportModel>>(reports
                .Select(rpt => new SelectItemModel<WorkingListReportModel>
                {
                    Caption = rpt.Name,
                    Index = rpt.Id,
                    Model = rpt
                }));

            int numberOfBeeps;
            if (workingListItem == null)
            {
                _viewMode = ViewMode.New;
                numberOfBeeps = 1;
                // Preselects the first report, or null if there are none; assigning through the
                // property fills the filter fields.
                ReportSelectedItem = ReportsItemsSource.FirstOrDefault();
            }
            else
            {
                _viewMode = ViewMode.Edit;
                // Order matters here: selecting the report runs SetReportFilter, which sets
                // ReportFilterChecked to the report's default, and the next line then overrides
                // that with the item's saved SpecialFilters. If no report has the stored Id, the
                // selection is null.
                ReportSelectedItem = ReportsItemsSource.FirstOrDefault(filter => filter.Index == workingListItem.ReportId);
                ReportFilterChecked = workingListItem.SpecialFilters;
                WorkingListItem = workingListItem.Copy();
                numberOfBeeps = WorkingListItem.NumberOfBeeps;
            }

            WorkingListBeepsViewModel = new WorkingListBeepsViewModel(numberOfBeeps);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            IsOpen = true;
        }
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            IsOpen = false;
        }

        private void OnApply()
        {
            // With no selection, for example an empty report list, nothing is added and the dialog
            // stays open.
            if (ReportSelectedItem == null) return;

            switch (_viewMode)
            {
                case ViewMode.New:
                    // The new item gets its own beeps view model, built from the chosen count.
                    _parent?.AddItem(new WorkingListItemModel
                    {
                        ReportId = ReportSelectedItem.Index,
                        ReportName = ReportSelectedItem.Caption,
                        SpecialFilters = ReportFilterChecked,
                        NumberOfBeeps = WorkingListBeepsViewModel.NumberOfBeeps,
                        WorkingListBeepsViewModel = new WorkingListBeepsViewModel(WorkingListBeepsViewModel.NumberOfBeeps)
                    });
                    break;
                case ViewMode.Edit:
                    // The copy is updated first and passed to EditItem only after every field is
                    // set.
                    WorkingListItem.ReportId = ReportSelectedItem.Index;
                    WorkingListItem.ReportName = ReportSelectedItem.Caption;
                    WorkingListItem.SpecialFilters = ReportFilterChecked;
                    WorkingListItem.NumberOfBeeps = WorkingListBeepsViewModel.NumberOfBeeps;
                    WorkingListItem.WorkingListBeepsViewModel = new WorkingListBeepsViewModel(WorkingListItem.NumberOfBeeps);
                    _parent.EditItem(WorkingListItem);
                    break;
            }

            // Raised only after an add or edit has been handed to the parent.
            OnDismiss?.Invoke();
        }
    }
}
