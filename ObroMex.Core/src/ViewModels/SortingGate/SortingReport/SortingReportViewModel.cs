/*
 * Shows a sorting-gate report for one shift. Menus built from the shift history let the user pick
 * a shift. RefreshReport then fetches that shift's report and fills the header counts and a pen
 * list, which a factory builds according to the selected view-by option. Choosing a shift,
 * changing the view-by option or running RefreshCommand all reload through RefreshReport, then
 * drop any open animal dialog and set NeedToClearView. Each fetch is wrapped with the loading
 * state, analytics tracking and network-error unregistration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.Services;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.SortingGate.SortingReport
{
    public class SortingReportViewModel : BaseViewModel<InitParams>
    {
        #region Members 
        
        private SortingReportResponseModel _reportResponse;
        private List<ShiftMenu> _shiftMenus;
        private ShiftMenu _currentShift;
        private string _sortingGateIconName;
        private string _sortedFromPlannedAnimals;
        private string _sortedUnidentifiedAnimalsIconName;
        private string _sortedUnidentifiedAnimalsNumber;
        private SortingReportViewByFilterModel _sortingReportViewByFilterModel;
        private bool _needToClearView;
        private List<SortingReportPenModel> _sortingReportPens;

        private AnimalDialogViewModel _animalDialogViewModel;
        private bool _isRefreshing;
        private ICommand _showViewByFilterCommand;

        #endregion

        /// <summary>
        /// The row limit passed to GetSortingReport.
        /// </summary>
        int LimitReport => 1000;

        #region Public Properties

        public List<ShiftMenu> ShiftMenus
        {
            get => _shiftMenus;
            set => SetProperty(ref _shiftMenus, value);
        }

        public ShiftMenu CurrentShift
        {
            get => _currentShift;
            set => SetProperty(ref _currentShift, value);
        }

        public string SortingGateIconName
        {
            get => _sortingGateIconName;
            set => SetProperty(ref _sortingGateIconName, value);
        }

        public string SortedFromPlannedAnimals
        {
            get => _sortedFromPlannedAnimals;
            set => SetProperty(ref _sortedFromPlannedAnimals, value);
        }

        public string SortedUnidentifiedAnimalsIconName
        {
            get => _sortedUnidentifiedAnimalsIconName;
            set => SetProperty(ref _sortedUnidentifiedAnimalsIconName, value);
        }

        public string SortedUnidentifiedAnimalsNumber
        {
            get => _sortedUnidentifiedAnimalsNumber;
            set => SetProperty(ref _sortedUnidentifiedAnimalsNumber, value);
        }

        public SortingReportViewByFilterModel SortingReportViewByFilterModel
        {
            get => _sortingReportViewByFilterModel;
            set
            {
                // Raises a change even when the same instance is assigned. AnimalDialogViewModel
                // and IsRefreshing below do the same.
                _sortingReportViewByFilterModel = value;
                RaisePropertyChanged(() => SortingReportViewByFilterModel);
            }
        }

        public bool NeedToClearView
        {
            get => _needToClearView;
            set => SetProperty(ref _needToClearView, value);
        }

        public List<SortingReportPenModel> SortingReportPens
        {
            get => _sortingReportPens;
            set => SetProperty(ref _sortingReportPens, value);
        }

        /// <summary>
        /// Replaced with a factory-built report each time SetReportContent runs.
        /// </summary>
        public ISortingReportFactory SortingReport { get; set; }

        public AnimalDialogViewModel AnimalDialogViewModel
        {
            get => _animalDialogViewModel;
            set
            {
                _animalDialogViewModel = value;
                RaisePropertyChanged(nameof(AnimalDialogViewModel));
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }
        #endregion

        public SortingReportViewModel()
        {
            ShiftMenus = new List<ShiftMenu>();

            // Wiring SelectedViewAction means that picking a view-by option reloads the report
            // through OnSelectedViewCommand.
            SortingReportViewByFilterModel = new SortingReportViewByFilterModel
            {
                SelectedViewAction = OnSelectedViewCommand
            };

            SortingReportPens = new List<SortingReportPenModel>();
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // A shift id of 0 makes RefreshReport skip the fetch, so only the analytics view is
            // tracked. Report data appears once a shift with a positive id is selected.
            CurrentShift = new ShiftMenu { ShiftId = 0, Title = TextSource["CurrentShift"] };

            await RefreshReport(CurrentShift);
        }

        private async Task RefreshReport(ShiftMenu currentShift)
        {
            try
            {
                IsLoading = true;

                // Current-shift menu titles begin with the CurrentShift text, as in
                // "<CurrentShift> | <date>". Both that form and the bare title are tracked as
                // current.
                var analyticLabel = currentShift.Title.StartsWith(TextSource["CurrentShift"]) ? "sort_report_current" : "sort_report_past";
                AppServices.AnalyticBizModelProvider.TrackView(analyticLabel);
                var viewByValue = SortingReportViewByFilterModel?.ViewByOptionSelectedItem?.Model.ToString();
                if (!string.IsNullOrEmpty(viewByValue))
                {
                    AppServices.AnalyticBizModelProvider.TrackEvent("sort_gate", analyticLabel, viewByValue);
                }

                if (currentShift.ShiftId > 0)
                {
                    var currentReportResponse = await AppServices.DataService.GetSortingReport(currentShift.ShiftId, LimitReport);
                    // On an error or empty data the failure is logged and the previous report
                    // stays on screen. The finally block still clears IsLoading.
                    if (currentReportResponse.HasError || !currentReportResponse.HasData)
                    {
                        AppServices.LogService.Error("API", currentReportResponse.ErrorMessage);
                        return;
                    }

                    // Stored here because SetReportHeader and SetReportContent both read it.
                    _reportResponse = currentReportResponse.Data;
                    SetReportHeader(currentShift.Title);
                    await SetReportContent();
                }
            }
            finally
            {
                UnRegisterForNetWorkError();
                IsLoading = false;
            }
        }

        private void SetReportHeader(string shiftTitle)
        {
            // Strips the date suffix from a current-shift menu title, so the header shows only the
            // CurrentShift text. Any other title is kept whole.
            CurrentShift.Title = shiftTitle.Contains(TextSource["CurrentShift"]) ? TextSource["CurrentShift"] : shiftTitle;
            SortingGateIconName = "sorting";
            // Sorted + RowCount - Sorted reduces to RowCount. For example, Sorted 12 and RowCount
            // 40 give "12/40".
            SortedFromPlannedAnimals = _reportResponse.Meta.SortedAnimalsCount + "/" + (_reportResponse.Meta.SortedAnimalsCount + _reportResponse.Meta.RowCount - _reportResponse.Meta.SortedAnimalsCount);
            SortedUnidentifiedAnimalsIconName = "unidentified_animals";
            // A count of zero or less shows an empty string instead of a number.
            SortedUnidentifiedAnimalsNumber = _reportResponse.Meta.UndefinedAnimalsCount > 0 ? _reportResponse.Meta.UndefinedAnimalsCount.ToString() : string.Empty;
        }

        private async Task SetReportContent()
        {
            // Requires a selected view-by option. Its Model chooses which report is built, and
            // that report gets this view model as its ViewModel.
            SortingReport = BaseSortingReport.CreateSortingReport(SortingReportViewByFilterModel.ViewByOptionSelectedItem.Model);
            SortingReport.ViewModel = this;

            var sortingReportSections = await SortingReport.GetSortingReportPens(_reportResponse);
            // The pens are ordered by SortingPenId and put in a new list, so SetProperty sees a
            // new reference and notifies.
            SortingReportPens = new List<SortingReportPenModel>(sortingReportSections.OrderBy(p => p.SortingPenId));
        }

        public override void OnNavigateTo()
        {
            base.OnNavigateTo();

            Title = TextSource["Menu_SortingReport"];
        }


        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();

            Title = string.Empty;
            AnimalDialogViewModel = null;
        }

        public async Task GetShiftsHistory()
        {
            try
            {
                // The list is cleared in place, so no property change is raised for ShiftMenus. If
                // the fetch fails, the list stays empty.
                ShiftMenus.Clear();
                var shiftsHistoryResult = await AppServices.DataService.GetShiftsHistory();
                if (shiftsHistoryResult.HasError || !shiftsHistoryResult.HasData)
                {
                    AppServices.LogService.Error("API", shiftsHistoryResult.ErrorMessage);
                    return;
                }

                await SetShifts(shiftsHistoryResult.Data);
            }
            finally
            {
                UnRegisterForNetWorkError();
            }
        }

        private Task SetShifts(ShiftsHistoryModel shiftsHistory)
        {
            // Runs on a pool thread and adds to the same ShiftMenus list that bindings read.
            return Task.Run(() =>
            {
                // Newest shifts come first, and shifts with no start time are skipped.
                var orderedShifts = shiftsHistory.Shifts.OrderByDescending(s => s.StartDateTime);
                foreach (var shift in orderedShifts)
                {
                    if (shift.StartDateTime.HasValue)
                    {
                        var dateFormatted = AppServices.DateTimeProvider.GetDateTimeFormatted(shift.StartDateTime.Value, "dd/MM/yyyy");
                        // The current shift's title reads "<CurrentShift> | dd/MM/yyyy" and other
                        // shifts read "<SortingShift> <name> | dd/MM/yyyy". RefreshReport and
                        // SetReportHeader rely on the CurrentShift prefix.
                        ShiftMenus.Add(new ShiftMenu
                        {
                            ShiftId = shift.Id,
                            Title = shift.IsCurrent ? TextSource["CurrentShift"] + " | " + dateFormatted : TextSource["SortingShift"] + " " + shift.Name + " | " + dateFormatted,
                            Command = new MvxAsyncCommand<ShiftMenu>(async selectedShift =>
                            {
                                // The picked menu item becomes CurrentShift before the reload, so
                                // this refresh and every later one use it.
                                CurrentShift = selectedShift;
                                await RefreshReport(CurrentShift);
                                AnimalDialogViewModel = null;
                                NeedToClearView = true;
                            })
                        });
                    }
                }
            });
        }

        public ICommand ShowViewByFilterCommand
        {
            get
            {
                _showViewByFilterCommand = _showViewByFilterCommand ?? new MvxCommand(() =>
                {
                    // Each run flips the filter panel's IsVisible.
                    SortingReportViewByFilterModel.IsVisible = !SortingReportViewByFilterModel.IsVisible;
                });

                return _showViewByFilterCommand;
            }
        }


        /// <summary>
        /// The option argument is unused; RefreshReport reads the selection from
        /// SortingReportViewByFilterModel instead.
        /// </summary>
        private async Task OnSelectedViewCommand(SortingReportViewByOption selectedView)
        {
            await RefreshReport(CurrentShift);
            AnimalDialogViewModel = null;
            NeedToClearView = true;
        }

        /// <summary>
        /// Builds a fresh dialog view model for the chosen animal and replaces any previous one.
        /// </summary>
        public void OnSelectedAnimalCommand(AnimalItem animalItem)
        {
            var animalDialogViewModel = new AnimalDialogViewModel();
            animalDialogViewModel.Init(animalItem);
            AnimalDialogViewModel = animalDialogViewModel;
        }

        /// <summary>
        /// A new command instance is created on every read of this property.
        /// </summary>
        public ICommand RefreshCommand => new MvxAsyncCommand(Refresh);

        private async Task Refresh()
        {
            await RefreshReport(CurrentShift);
            AnimalDialogViewModel = null;
            NeedToClearView = true;

            // IsRefreshing is reset only here, after the reload and the dialog reset have
            // finished.
            IsRefreshing = false;
        }
    }
}
