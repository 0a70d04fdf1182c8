/*
 * Drives a server-built report screen: a subclass supplies ApiCall, and each time the screen
 * appears RefreshData fetches the report if NeedToRefesh is set. It turns every response row into
 * a ReportRowViewModel through BuildDataRow, SetTypeData and SetMetaData, then colors cells and
 * builds the sort and filter options and toolbar row count from the response meta. Sort and filter
 * state is not held here but in the app-wide SortFilterCollection under Key, so it survives trips
 * to the sort and filter screens. Row actions and filter or sort navigation subscribe to
 * RefreshMessage first. The message sets NeedToRefesh, so the next appearance reloads.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Events.NonLactation;
using ObroMex.Core.Models.Filters;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.LedLightning;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Client;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models.Requests;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.Resources.Strings;
using ObroMex.Core.ViewModels.AddEntity.Bull;
using ObroMex.Core.ViewModels.Cards;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Core.ViewModels.EventActions.Tags;
using ObroMex.Core.ViewModels.LedLightning;
using ObroMex.Core.ViewModels.Reports.Dialogs;
using ObroMex.Core.ViewModels.Setup.Filters;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.Reports
{
    /// <summary>
    /// Subclasses must implement ApiCall and UpdateSortingApiCall. Key is the runtime type name, so
    /// every instance of the same subclass reads and writes the same SortFilterModel entry in the
    /// shared collection.
    /// </summary>
    public abstract class BaseReportsViewModel : BaseViewModel<InitParams>
    {
        /// <summary>
        /// Non-null while subscribed to RefreshMessage. RegisterRefreshMessage checks it so
        /// repeated registrations add only one subscription.
        /// </summary>
        private MvxSubscriptionToken _refreshMessageToken;
        /// <summary>
        /// Row count captured while only the default filter is active. It becomes the denominator
        /// of the toolbar count once the user filters. It is assigned only when empty and is not
        /// cleared anywhere in this class, so the first captured value stays for the instance's
        /// life.
        /// </summary>
        private string DefaultRowTotalFilter;
        /// <summary>
        /// Backs SecondarySortCommand, created lazily on first read.
        /// </summary>
        private ICommand _sortCommand;
        private ICommand _showSortFilterModeCommand;
        private ICommand _navigateToFilterView;
        private ICommand _navigateToSortView;
        private ICommand _clearSortFilterCommand;
        private ICommand _refreshCommand;
        private ICommand _turnOnLedCommand;

        /// <summary>
        /// Returns the report to show. RefreshData uses the result only when SucessWithData holds
        /// and awaits it with ConfigureAwait(false), so the code after it may run off the UI
        /// thread.
        /// </summary>
        protected abstract Task<WebResult<ReportResponseModel>> ApiCall();

        /// <summary>
        /// Not called directly here. It reaches the sort screen as the SavePreferences delegate.
        /// </summary>
        protected abstract Task<WebResult<ReportSortSavingModel>> UpdateSortingApiCall();

        private ToolbarWrapper _toolbarViewModel;
        private List<SetupMenu> _setupMenus;
        private List<SetupMenu> _ledSetupMenus;
        private ApplicationPackage _currentItem;
        private ReportInsemFilter _insemFilter;

        private bool _isRefreshing;
        private bool _closeSwipe;
        /// <summary>
        /// Set by a row through the callback given in BuildDataRow, and cleared in OnNavigateFrom.
        /// </summary>
        private BreedingWindowDialogViewModel _breedingWindowDialogViewModel;
        /// <summary>
        /// Column key that switches on breeding-window coloring in SetReportRowColor and the bar
        /// chart in BuildDataRow.
        /// </summary>
        private readonly string _breedingWindowsKeyColumnName = "InseminationWindowCalculation";
        /// <summary>
        /// Starts true but is overwritten from Meta.IsAllowOverrideSorting in InitSpecialAction
        /// each time a response with meta is processed.
        /// </summary>
        private bool _hasSavePreferencesButton = true;
        /// <summary>
        /// Starts as an empty list so TurnOnLed and ChangeDisplayType can iterate before the first
        /// load. OnDestroy sets the field to null.
        /// </summary>
        private List<ReportRowViewModel> _reportItems = new List<ReportRowViewModel>();

        /// <summary>
        /// ToolbarViewModel must be assigned before InsemFilter, because the InsemFilter setter
        /// reads ToolbarViewModel.SetSortEnabled. Swapping these two lines would throw on a null
        /// toolbar.
        /// </summary>
        protected BaseReportsViewModel()
        {
            ToolbarViewModel = new ToolbarWrapper(ShowSortFilterModeCommand, SecondarySortCommand);
            InsemFilter = new ReportInsemFilter();
            // True at construction so the first OnNavigateTo performs a network fetch instead of
            // using a cached response.
            NeedToRefesh = true;
            ReportDisplayType = ReportType.Short;
            // Cleared after the first successful fetch in RefreshData and not read elsewhere in
            // this class.
            UseDefualtFilter = true;
        }

        /// <summary>
        /// Handed to the toolbar as its secondary button. Each execution flips
        /// InsemFilter.IsSelected, which SetupToolbar treats like an active filter when formatting
        /// the row count.
        /// </summary>
        private ICommand SecondarySortCommand
        {
            get
            {
                // Created once and reused, so the toolbar keeps the same command instance.
                _sortCommand = _sortCommand ?? (_sortCommand = new MvxCommand(() =>
                {
                    InsemFilter.IsSelected = !InsemFilter.IsSelected;
                }));

                return _sortCommand;
            }
        }

        /// <summary>
        /// Toggles the sort and filter panel, but it can only open when EnableSortOrFilter is true.
        /// Example: visible false and enabled true gives true, visible true gives false, and
        /// enabled false always gives false.
        /// </summary>
        public ICommand ShowSortFilterModeCommand
        {
            get
            {
                _showSortFilterModeCommand = _showSortFilterModeCommand ?? (_showSortFilterModeCommand = new MvxCommand(() =>
                {
                    // Each read of SortFilterModel fetches the shared entry again, so this toggles
                    // the stored model itself.
                    SortFilterModel.IsVisible = !SortFilterModel.IsVisible && SortFilterModel.EnableSortOrFilter;
                }));

                return _showSortFilterModeCommand;
            }
        }

        /// <summary>
        /// Opens the filter screen. Refresh handling is registered before navigating, so a
        /// RefreshMessage sent while that screen is open sets NeedToRefesh for the return trip.
        /// </summary>
        public ICommand NavigateToFilterView
        {
            get
            {
                _navigateToFilterView = _navigateToFilterView ?? (_navigateToFilterView = new MvxAsyncCommand(async () =>
                {
                    RegisterRefreshMessage();
                    SortFilterModel.IsVisible = false;

                    // Passes this screen's Key so the filter screen gets the key under which this
                    // SortFilterModel is stored. The save-preferences button is always off here,
                    // unlike the sort screen.
                    var args = new ActionEventToolbarParams()
                    {
                        HasMenu = false,
                        HasSavePreferencesButton = false,
                        Key = Key
                    };

                    await AppServices.NavigationService.NavigateToView<FiltersViewModel, InitParamsWithType<ActionEventToolbarParams>>(new InitParamsWithType<ActionEventToolbarParams>
                    {
                        StringValue = TextSource[nameof(Text.EventActionView_ReportFiltering)],
                        Paramater = args,
                    });
                }));

                return _navigateToFilterView;
            }
        }

        /// <summary>
        /// Same flow as NavigateToFilterView, but it forwards the current HasSavePreferencesButton
        /// value and the SavePreferences delegate. This lets the sort screen call the subclass's
        /// UpdateSortingApiCall.
        /// </summary>
        public ICommand NavigateToSortView
        {
            get
            {
                _navigateToSortView = _navigateToSortView ?? (_navigateToSortView = new MvxAsyncCommand(async () =>
                {
                    RegisterRefreshMessage();
                    SortFilterModel.IsVisible = false;

                    var args = new ActionEventToolbarParams()
                    {
                        HasMenu = false,
                        HasSavePreferencesButton = HasSavePreferencesButton,
                        Key = Key,
                        SavePreferences = SavePreferences,
                    };

                    await AppServices.NavigationService.NavigateToView<SortViewModel, InitParamsWithType<ActionEventToolbarParams>>(new InitParamsWithType<ActionEventToolbarParams>
                    {
                        StringValue = TextSource[nameof(Text.EventActionView_ReportSorting)],
                        Paramater = args,
                    });
                }));

                return _navigateToSortView;
            }
        }

        /// <summary>
        /// Clears the stored sort and filter options and forces a fresh fetch. Exceptions are
        /// logged and not rethrown, so a failure leaves the screen as it was.
        /// </summary>
        public ICommand ClearSortFilterCommand
        {
            get
            {
                _clearSortFilterCommand = _clearSortFilterCommand ?? (_clearSortFilterCommand = new MvxAsyncCommand(async () =>
                {
                    try
                    {

                        SortFilterModel.ClearOptions(false);
                        NeedToRefesh = true;
                        // NeedToRefesh is set first because RefreshData only calls ApiCall while
                        // the flag is true.
                        await RefreshData();
                    }
                    catch (Exception e)
                    {
                        AppServices.LogService.HandleException(e);
                    }
                }));

                return _clearSortFilterCommand;
            }
        }

        /// <summary>
        /// Pull-to-refresh command. Refresh always resets IsRefreshing, so the spinner stops
        /// whatever happens in RefreshData.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new MvxAsyncCommand(Refresh));

        /// <summary>
        /// Takes the report id as an int parameter and passes it to TurnOnLed.
        /// </summary>
        public ICommand TurnOnLedCommand => _turnOnLedCommand ?? (_turnOnLedCommand = new MvxAsyncCommand<int>(TurnOnLed));

        /// <summary>
        /// Forces a server fetch. The finally block resets IsRefreshing even if RefreshData throws
        /// past its own catch.
        /// </summary>
        private async Task Refresh()
        {
            try
            {
                NeedToRefesh = true;
                await RefreshData();
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// When a subclass returns false, OnNavigateTo does not call RefreshData, so loading is
        /// left to that subclass.
        /// </summary>
        protected virtual bool EnableRefresh => true;

        protected string FilterColumnName { get; set; }

        /// <summary>
        /// Last successful response. Its Rows list is set to null once the rows are built, so after
        /// loading only meta, columns, coloring, row actions and navigation stay here.
        /// </summary>
        protected ReportResponseModel ReportResponse { get; set; }

        protected bool UseDefualtFilter { get; set; }

        /// <summary>
        /// Chooses the finishing or regular remove-group call. It also goes into every analytics
        /// event and into the add-entity and card navigation arguments.
        /// </summary>
        public bool IsFinishingEntity => CurrentItem == ApplicationPackage.Finishing;

        protected int LimitReport => 1000;

        /// <summary>
        /// Runtime type name, never null. It is the key into SortFilterCollection, is passed to the
        /// sort and filter screens, and is removed from the collection in OnDestroy.
        /// </summary>
        protected string Key => GetType().Name;

        /// <summary>
        /// Filter taken from the navigation JSON. RefreshData merges it into the stored filter
        /// options, and InitSpecialAction passes it to BuildOptions and then clears it, so it is
        /// applied once.
        /// </summary>
        public FilterModel CurrentFilter { get; set; }

        /// <summary>
        /// Gate for the network fetch in RefreshData. The commands, row actions, RefreshMessage and
        /// OnDestroy set it to true, and only a successful fetch sets it back to false.
        /// </summary>
        public bool NeedToRefesh { get; set; }

        public bool HasSavePreferencesButton
        {
            get => _hasSavePreferencesButton;
            set => SetProperty(ref _hasSavePreferencesButton, value);
        }

        /// <summary>
        /// RefreshData clears it, and SetupToolbar refills it from Meta.ReportTime. Because
        /// InitSpecialAction runs before SetupToolbar inside RefreshData, it is always null when
        /// InitSpecialAction is reached from there.
        /// </summary>
        public string PastReportTime { get; set; }

        public string ReportName { get; set; }

        /// <summary>
        /// Short by default. ChangeDisplayType updates it, and BuildDataRow copies it into every
        /// new row.
        /// </summary>
        public ReportType ReportDisplayType { get; protected set; }

        public ToolbarWrapper ToolbarViewModel
        {
            get => _toolbarViewModel;
            set => SetProperty(ref _toolbarViewModel, value);
        }

        /// <summary>
        /// Replaced as a whole by InitReportItems, which assigns it from a thread-pool task.
        /// </summary>
        public virtual List<ReportRowViewModel> ReportItems
        {
            get => _reportItems;
            set => SetProperty(ref _reportItems, value);
        }

        public List<SetupMenu> SetupMenus
        {
            get => _setupMenus;
            set => SetProperty(ref _setupMenus, value);
        }

        public List<SetupMenu> LedSetupMenus
        {
            get => _ledSetupMenus;
            set => SetProperty(ref _ledSetupMenus, value);
        }

        public ApplicationPackage CurrentItem
        {
            get => _currentItem;
            set => SetProperty(ref _currentItem, value);
        }

        /// <summary>
        /// Every new filter object is wired to the toolbar's SetSortEnabled, so replacing the
        /// filter keeps the toolbar button state linked.
        /// </summary>
        public ReportInsemFilter InsemFilter
        {
            get => _insemFilter;
            set
            {
                SetProperty(ref _insemFilter, value);
                InsemFilter.ButtonState = ToolbarViewModel.SetSortEnabled;
            }
        }

        /// <summary>
        /// Has no backing field. Each read gets or creates the entry for Key in the app-wide
        /// collection and rewires its ButtonState to the toolbar. The state therefore persists
        /// across navigation, and is shared with any screen that uses the same key.
        /// </summary>
        public SortFilterModel SortFilterModel
        {
            get
            {
                var sortFilterModel = AppServices.AppRepository.SortFilterCollection.AddOrGet(Key ?? string.Empty);
                sortFilterModel.ButtonState = ToolbarViewModel.SetFilterEnabled;

                return sortFilterModel;
            }

            // Keeps a ButtonState the incoming model already has, otherwise wires it to the
            // toolbar. It stores the model under Key and raises the change by hand because there
            // is no field for SetProperty to compare.
            set
            {
                var model = value;
                model.ButtonState = model.ButtonState ?? ToolbarViewModel.SetFilterEnabled;
                AppServices.AppRepository.SortFilterCollection.AddOrUpdate(Key ?? string.Empty, model);

                RaisePropertyChanged(() => SortFilterModel);
            }
        }

        /// <summary>
        /// Raises a change on every set, even when the value is unchanged, unlike the
        /// SetProperty-based properties.
        /// </summary>
        public virtual bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each row action sets this to true before it acts, and every set raises a change
        /// notification.
        /// </summary>
        public virtual bool CloseSwipe
        {
            get => _closeSwipe;
            set
            {
                _closeSwipe = value;
                RaisePropertyChanged();
            }
        }

        public BreedingWindowDialogViewModel BreedingWindowDialogViewModel
        {
            get => _breedingWindowDialogViewModel;

            set => SetProperty(ref _breedingWindowDialogViewModel, value);
        }

        /// <summary>
        /// Sends the ids of all loaded rows to the LED screen. Rows without a NavigationId are
        /// skipped. Example: rows with ids 12, none and 40 give ["12", "40"] with the given report
        /// id.
        /// </summary>
        public async Task TurnOnLed(int reportID)
        {
            var animalIdslist = new List<string>();
            foreach (var item in ReportItems)
            {
                if (item.NavigationId.HasValue)
                    animalIdslist.Add(item.NavigationId.Value.ToString());
            }

            var animalId = new InitParamsWithType<TurnOnLedModel>
            {
                Paramater = new TurnOnLedModel { AnimalIdsList = animalIdslist, ReportId = reportID }
            };

            await AppServices.NavigationService.NavigateToView<TurnOnLedViewModel, InitParamsWithType<TurnOnLedModel>>(animalId);
        }

        /// <summary>
        /// Order matters: consume navigation filter, merge it, fetch if flagged, build rows, then
        /// set title, sort and filter options and toolbar. Without a fetch, the last three steps
        /// rerun on the cached ReportResponse. Exceptions are logged, and loading state is always
        /// reset.
        /// </summary>
        protected virtual async Task RefreshData()
        {
            try
            {
                // Registers this method as the retry for network errors for the duration of the
                // call. The finally block unregisters it.
                RegisterForNetWorkError(() => RefreshData());
                IsLoading = true;

                // JsonParams is read once and then cleared, so later refreshes do not reapply the
                // same incoming filter over the user's changes.
                if (!string.IsNullOrEmpty(NavigationParameter?.JsonParams))
                {
                    CurrentFilter = JsonHelper.DeSerializerResponse<FilterModel>(NavigationParameter.JsonParams);
                    NavigationParameter.JsonParams = null;
                }

                if (CurrentFilter != null)
                {
                    // Replaces any stored filter option with the same Key, or adds it when there
                    // is none.
                    SortFilterModel.FilterOptions.AddOrUpdate(CurrentFilter, i => i.Key == CurrentFilter.Key);
                }

                PastReportTime = null;
                if (NeedToRefesh)
                {
                    // Code after this await may run on a thread-pool thread, including the
                    // property sets below.
                    var apiCall = await ApiCall().ConfigureAwait(false);

                    // On a failed call the previous rows are kept and the flag stays set, so the
                    // next navigation back calls the server again.
                    if (apiCall.SucessWithData)
                    {
                        ReportResponse = apiCall.Data;

                        if (UseDefualtFilter)
                        {
                            UseDefualtFilter = false;
                        }

                        // The flag is cleared only after rows are built. If InitReportItems
                        // throws, the catch logs it and the next appearance fetches again.
                        await InitReportItems();
                        NeedToRefesh = false;
                    }
                }

                // Clears the title first. InitSpecialAction sets it again only when the response
                // has meta, so without meta the title stays empty.
                SetTitle(null);
                InitSpecialAction();
                SetupToolbar();

            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                // Subclass hook, called on success and on failure.
                FinishLoading();
                UnRegisterForNetWorkError();
                IsLoading = false;
            }
        }

        /// <summary>
        /// Builds rows on the thread pool in response order, colors them once all exist, then drops
        /// Rows from the response. A response with no rows still replaces ReportItems, with an
        /// empty list.
        /// </summary>
        private Task InitReportItems()
        {
            return Task.Run(() =>
            {
                var fullReport = new List<ReportRowViewModel>();
                if (ReportResponse != null && ReportResponse.Rows.IsNotNullOrEmpty())
                {
                    for (var rowNumber = 0; rowNumber < ReportResponse.Rows.Count; rowNumber++)
                    {
                        var rowResponse = ReportResponse.Rows[rowNumber];
                        var rowViewModel = BuildDataRow(rowResponse);
                        fullReport.Add(rowViewModel);
                    }

                    SetReportRowColor(fullReport);

                    // After this, a second call without a new fetch would produce an empty
                    // ReportItems.
                    ReportResponse.Rows = null;
                }

                ReportItems = fullReport;
            });
        }

        /// <summary>
        /// Collects (cell, color name) pairs and then applies them. Coloring entries match rows by
        /// RowNumber; an entry with a ColumnKey colors that one cell, and an entry without one
        /// colors every cell of its row. When the breeding-window column exists, the list is
        /// replaced by breeding colors.
        /// </summary>
        private void SetReportRowColor(IEnumerable<ReportRowViewModel> fullReport)
        {
            if (ReportResponse == null)
            {
                return;
            }

            var reportCellColorList = new List<Tuple<ReportCellDataContext, string>>();
            //Get map
            if (ReportResponse.Coloring != null)
            {
                // Pairs every coloring entry with every row and keeps those with equal RowNumber.
                // Example: entry {RowNumber 3, ColumnKey "Age"} and row 3 holding an "Age" cell
                // color that cell. A missing or empty key yields a null cell, which is skipped
                // when colors are applied.
                reportCellColorList = ReportResponse.Coloring
                    .SelectMany(color => fullReport, (color, row) => new { color, row })
                    .Where(a => a.color.RowNumber == a.row.RowNumber)
                    .Select(a => new
                    {
                        color = a,
                        cell = a.color.ColumnKey.IsNullOrEmpty() || !a.row.DisplayCells.ContainsKey(a.color.ColumnKey) ? null : a.row.DisplayCells[a.color.ColumnKey],
                    })
                    .Select(a => new Tuple<ReportCellDataContext, string>(a.cell, ReportHelper.GetCellColorType(a.color.color.ColorType)))
                    .ToList();

                // Row-wide entries are keyed by row number here. Two keyless entries for the same
                // row make ToDictionary throw, which RefreshData's catch logs.
                if (ReportResponse.Coloring.Any(colorModel => string.IsNullOrEmpty(colorModel.ColumnKey)))
                {
                    var rowsToPaint = ReportResponse.Coloring
                        .Where(colorModel => string.IsNullOrEmpty(colorModel.ColumnKey))
                        .ToDictionary(row => row.RowNumber, row => row.ColorType);
                    foreach (var row in fullReport.Where(row => rowsToPaint.ContainsKey(row.RowNumber)))
                    {
                        foreach (var cell in row.DisplayCells)
                        {
                            reportCellColorList.Add(new Tuple<ReportCellDataContext, string>(cell.Value, ReportHelper.GetCellColorType(rowsToPaint[row.RowNumber])));
                        }
                    }
                }
            }

            //check if have BreedingWindowCalculation key to paint cell accordingly
            if (ReportResponse.Columns.Any(c => c.Key == _breedingWindowsKeyColumnName))
            {
                reportCellColorList = fullReport
                    .Select(row => new { row, cell = row.DisplayCells.ContainsKey(_breedingWindowsKeyColumnName) ? row.DisplayCells[_breedingWindowsKeyColumnName] : null })
                    .Select(a => new Tuple<ReportCellDataContext, string>(a.cell, ReportHelper.GetCellColorBreeding(a.cell.Data.Value))).ToList();
            }

            // Pairs are applied in list order, so a later pair for the same cell wins. Row-wide
            // pairs are appended after keyed ones, so a row-wide color overrides a cell color in
            // that row.
            if (reportCellColorList.IsNotNullOrEmpty())
            {
                foreach (var item in reportCellColorList)
                {
                    if (item.Item1 != null)
                    {
                        item.Item1.ColorName = item.Item2;
                    }
                }
            }
        }

        /// <summary>
        /// Updates each row and then assigns a new list instance. SetProperty compares the values,
        /// so assigning the same list back would raise no change and the view would not rebind.
        /// </summary>
        public void ChangeDisplayType(ReportType displayType)
        {
            ReportDisplayType = displayType;

            if (ReportItems.IsNotNullOrEmpty())
            {
                foreach (var item in ReportItems)
                {
                    item.ReportDisplayType = displayType;
                }

                ReportItems = new List<ReportRowViewModel>(ReportItems);
            }
        }

        /// <summary>
        /// Runs after every RefreshData, but does nothing without meta. It sets the save button and
        /// localized title, swaps in a fresh SortFilterModel when the stored one belongs to another
        /// title, and builds options only for an uninitialized model.
        /// </summary>
        protected virtual void InitSpecialAction()
        {
            if (ReportResponse?.Meta == null)
                return;

            HasSavePreferencesButton = ReportResponse.Meta.IsAllowOverrideSorting;
            SetTitle(TextSource[ReportResponse.Meta.ReportName]);

            // A stored model whose Name differs from the current title is replaced by an empty
            // one, so options built for another report under the same Key are discarded.
            if (SortFilterModel == null || string.IsNullOrWhiteSpace(SortFilterModel.Name) || SortFilterModel.Name != Title)
            {
                SortFilterModel = new SortFilterModel() { Name = Title };
            }

            // Despite its name, it holds the columns that are shown: display type not None and
            // type neither Hidden nor HiddenRef. These become the sort and filter choices.
            var columnsToHidden = ReportResponse.Columns
                .Where(c => c.DisplayType != ReportType.None && c.Type != ReportColumnType.Hidden && c.Type != ReportColumnType.HiddenRef)
                .ToList();

            //init sort & filter
            if (!SortFilterModel.IsInitialized)
            {
                // True when there is no past report time or no sort options exist yet. Called from
                // RefreshData, PastReportTime is null here, so it is true.
                bool buildOptionFilterDefualt = string.IsNullOrEmpty(PastReportTime) || !SortFilterModel.SortOptions.Any();

                SortFilterModel.BuildOptions(columnsToHidden, CurrentFilter, buildOptionFilterDefualt, ReportResponse.Meta.FilterValues);
                CurrentFilter = null;
            }
        }

        /// <summary>
        /// Each key in the row must match a column, since SetTypeData reads column.Type from the
        /// lookup result. Either helper can turn a value into row-level data instead of a cell by
        /// clearing needToCreateCell.
        /// </summary>
        private ReportRowViewModel BuildDataRow(Dictionary<string, object> rowRespone)
        {
            // The row calls this when it opens its breeding-window dialog, exposing that dialog on
            // the screen.
            var rowModel = new ReportRowViewModel(bwd =>
            {
                BreedingWindowDialogViewModel = bwd;
            });

            var cells = new List<ReportCellDataContext>();
            foreach (var item in rowRespone)
            {
                var column = ReportResponse.Columns.FirstOrDefault(c => c.Key == item.Key);
                var needToCreateCell = true;

                SetTypeData(rowModel, column, item.Value, ref needToCreateCell);

                SetMetaData(rowModel, column, item.Value, ref needToCreateCell);

                if (needToCreateCell)
                {
                    // A width of 0 from the server is stored as 1.
                    var cell = new ReportCellDataContext()
                    {
                        Data = item,
                        Width = column.Width == 0 ? 1 : column.Width,
                        ReportDisplayType = column.DisplayType,
                        ColumnType = column.Type,
                        ColumnNameKey = column.Name,
                        ColumnKey = column.Key,
                        MobileMetaType = column.MobileMetaType,
                    };

                    cell.SetData();
                    cells.Add(cell);
                }
            }

            rowModel.Badge = ReportHelper.GetBadge(rowModel.BadgeType);
            // Cells are indexed by column key, which is how SetReportRowColor finds a cell for a
            // coloring entry.
            rowModel.DisplayCells = cells.ToDictionary(v => v.ColumnKey, v => v);
            // Taps start NavigationAction without awaiting it, so the row's handler returns at
            // once.
            rowModel.NavigationAction = (r) => NavigationAction(r).SafeFireAndForget();
            rowModel.ReportDisplayType = ReportDisplayType;

            // A null result means no row actions, and ActionItems keeps the row's own default. An
            // empty list still replaces it.
            var actionList = GetRowActonList(rowModel);
            if (actionList != null)
                rowModel.ActionItems = actionList;

            // Rows with a breeding-window cell get a bar built from four adjacent ranges: -4 to 1,
            // 1 to 8, 8 to 23 and 23 to 26. Example: display "10" parses to 10f, inside the 8 to
            // 23 range. Text that does not parse leaves CurrentValue null.
            var bwCell = cells.FirstOrDefault(c => c.ColumnKey == _breedingWindowsKeyColumnName);
            if (bwCell != null)
            {
                float? parsedVal = null;
                if (float.TryParse(bwCell.DisplayValue, out float output))
                    parsedVal = output;

                rowModel.BreedingWindow = new BreedingWindowWrapper(
                    new RangeInfoWrapper(-4f, 1f, "#DF9226"),
                    new RangeInfoWrapper(1f, 8f, "#FFCC08"),
                    new RangeInfoWrapper(8f, 23f, "#B6D458"),
                    new RangeInfoWrapper(23f, 26f, "#FFCC08"))
                {
                    GraphType = KpiGraphType.Bar,
                    CurrentValue = parsedVal,
                };
            }

            return rowModel;
        }

        /// <summary>
        /// Only Hidden, HiddenRef and Action columns suppress the cell. Every other listed type,
        /// and any unlisted type, leaves needToCreatCell unchanged for SetMetaData to decide.
        /// </summary>
        private void SetTypeData(ReportRowViewModel rowModel, ReportColumnModel column, object value, ref bool needToCreatCell)
        {
            switch (column.Type)
            {
                case ReportColumnType.String:
                case ReportColumnType.DynamicLocalization:
                case ReportColumnType.Long:
                case ReportColumnType.Decimal:
                case ReportColumnType.TimeSpan:
                case ReportColumnType.Int:
                case ReportColumnType.Date:
                case ReportColumnType.DateTime:
                case ReportColumnType.DateTimeAndHour:
                case ReportColumnType.HourFormat:
                case ReportColumnType.Boolean:
                case ReportColumnType.Percentage:
                    break;
                // Only the "rowNumber" hidden column is read. Example: "7" sets RowNumber 7, which
                // coloring, row actions and row navigation match against. Non-integer text keeps
                // the default RowNumber, and other hidden columns are dropped.
                case ReportColumnType.Hidden:
                    {
                        if (value != null && int.TryParse(value.ToString(), out var parsedVal))
                        {
                            if (column.Key == "rowNumber")
                            {
                                rowModel.RowNumber = parsedVal;
                            }
                        }

                        needToCreatCell = false;
                        break;
                    }
                // Any of these four keys supplies the id used for navigation, LED and row actions.
                // If a row holds several, the one enumerated last wins. Other HiddenRef columns
                // are dropped without effect.
                case ReportColumnType.HiddenRef:
                    {
                        if ((column.Key == "CowDatabaseIDCalculation"
                            || column.Key == "GroupDatabaseIDCalculation"
                            || column.Key == "BranchDatabaseIDCalculation"
                            || column.Key == "TagCowDatabaseIDCalculation")
                            && value != null
                            && int.TryParse(value.ToString(), out var parsedVal))
                        {
                            rowModel.NavigationId = parsedVal;
                        }

                        needToCreatCell = false;
                        break;
                    }
                case ReportColumnType.Action:
                    {
                        needToCreatCell = false;
                        break;
                    }
                case ReportColumnType.BreedingWindow:
                case ReportColumnType.AnimalsToInspectReasons:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs after SetTypeData. A column with a mobile meta type never becomes a cell, even when
        /// its data type would allow one, because every handled meta case clears needToCreatCell.
        /// </summary>
        private void SetMetaData(ReportRowViewModel rowModel, ReportColumnModel column, object value, ref bool needToCreatCell)
        {
            if (column.MobileMetaType != null)
            {
                switch (column.MobileMetaType)
                {
                    case MobileColumnMetaType.LactationStatus:
                        {
                            if (value != null && Enum.TryParse(value.ToString(), out LactationStatuses status))
                            {
                                rowModel.LactationStatuses = status;
                                rowModel.LactationIcon = ReportHelper.GetLactationStatus(status);
                            }

                            needToCreatCell = false;
                            break;
                        }
                    // String values are parsed by name through TextHelper, and a true boolean
                    // means BadgeType.DNB. Other column types are logged and get None.
                    // BuildDataRow later turns BadgeType into the displayed Badge.
                    case MobileColumnMetaType.Badge:
                        {
                            var badgeType = BadgeType.None;

                            switch (column.Type)
                            {
                                case ReportColumnType.String:
                                    // A null string badge value leaves BadgeType.None.
                                    if (value != null)
                                    {
                                        TextHelper.GetEnumFromString(value.ToString(), out BadgeType result);
                                        badgeType = result;
                                    }
                                    break;
                                case ReportColumnType.Boolean:
                                    // "true" gives DNB, while "false" or text that does not parse
                                    // keeps None.
                                    if (value != null && bool.TryParse(value.ToString(), out bool parsedVal) && parsedVal)
                                    {
                                        badgeType = BadgeType.DNB;
                                    }
                                    break;
                                default:
                                    AppServices.LogService.LogInfoAndBreak(string.Format("Missing column.Type {0}", column.Type));
                                    break;
                            }

                            rowModel.BadgeType = badgeType;
                            needToCreatCell = false;
                            break;
                        }
                    // Supplies the row's group name and produces no cell.
                    case MobileColumnMetaType.ReportMinorKey:
                        {
                            if (value != null)
                            {
                                rowModel.GroupName = value.ToString();
                            }

                            needToCreatCell = false;
                            break;
                        }
                    // Supplies the row title that action screens and card navigation use as the
                    // entity name. String and Long are used as text, and DynamicLocalization is
                    // looked up. Any other type leaves the title unset, but still creates no cell.
                    case MobileColumnMetaType.ReportKey:
                        {
                            if (value != null)
                            {
                                switch (column.Type)
                                {
                                    case ReportColumnType.String:
                                    case ReportColumnType.Long:
                                        rowModel.DisplayTitle = value.ToString();
                                        break;
                                    case ReportColumnType.DynamicLocalization:
                                        rowModel.DisplayTitle = ReportHelper.GetLocalizationName(value != null ? value.ToString() : null).Value;
                                        break;
                                }
                            }

                            needToCreatCell = false;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Rows without a NavigationId or a matching RowActions entry get null. A match with no
        /// usable actions gives an empty list. Each action keeps the row's number and id so its
        /// handler can find the row and entity.
        /// </summary>
        private List<ReportActionItem> GetRowActonList(ReportRowViewModel rowModel)
        {
            if (!rowModel.NavigationId.HasValue || ReportResponse == null || ReportResponse.RowActions.IsNullOrEmpty())
                return null;

            // Only the first RowActions entry for this row number is used.
            var rowAction = ReportResponse.RowActions.FirstOrDefault(r => r.RowNumber == rowModel.RowNumber);

            if (rowAction == null)
                return null;

            var actions = new List<ReportActionItem>();

            foreach (var model in rowAction.Actions)
            {
                // EntityId comes from the row's NavigationId, so every handler acts on the entity
                // this row navigates to.
                var action = new ReportActionItem()
                {
                    RowNumber = rowModel.RowNumber,
                    EntityId = rowModel.NavigationId.Value,
                    AdditionalInfo = model.AdditionalInfo,
                };

                switch (model.Type)
                {
                    case ReportActionEnum.Breed:
                        action.IconName = "breeding";
                        action.OnRowAction = OpenBreedingAction;
                        break;
                    case ReportActionEnum.DoNotBreedOn:
                        action.IconName = "do_not_breed";
                        action.OnRowAction = OpenDoNotBreedAction;
                        break;
                    case ReportActionEnum.DoNotBreedOff:
                        action.IconName = "allow_breeding";
                        action.OnRowAction = DoNotBreedActionOff;
                        break;
                    case ReportActionEnum.SendToSortingGate:
                        action.IconName = "sorting";
                        action.OnRowAction = OpenSortingGateAction;
                        break;
                    case ReportActionEnum.Cull:
                        action.IconName = "culling";
                        action.OnRowAction = OpenCullingAction;
                        break;
                    case ReportActionEnum.Abortion:
                        action.IconName = "abortion";
                        action.OnRowAction = OpenAbortionAction;
                        break;
                    case ReportActionEnum.PregnancyCheck:
                        action.IconName = "preg_check";
                        action.OnRowAction = OpenPregnancyCheckAction;
                        break;
                    case ReportActionEnum.AssignRenrevelTag:
                        action.IconName = "tag_assign";
                        action.OnRowAction = OpenAssingedRenrevelAction;
                        break;
                    case ReportActionEnum.RemoveCulling:
                        action.IconName = "unculled";
                        action.OnRowAction = RemoveFromCulled;
                        break;
                    case ReportActionEnum.Remove:
                        action.IconName = "remove";
                        action.OnRowAction = RemoveEntity;
                        break;
                    case ReportActionEnum.Edit:
                        action.IconName = "edit";
                        action.OnRowAction = EditGroupAction;
                        break;
                    case ReportActionEnum.AddBull:
                        action.IconName = "male";
                        action.OnRowAction = AddBullAction;
                        break;
                    case ReportActionEnum.ChangeGroup:
                        action.IconName = "group";
                        action.OnRowAction = ChangeGroupAction;
                        break;
                    // Disable and Enable are handled without logging but get no icon or handler,
                    // so the check below drops them, as it does unknown types.
                    case ReportActionEnum.Disable:
                    case ReportActionEnum.Enable:
                        break;

                    default:
                        AppServices.LogService.LogInfoAndBreak(string.Format("Missing Report Action Enum: {0}", model.Type));
                        break;
                }

                // An action is kept only with both an icon and a handler, which is true exactly
                // for the mapped cases above.
                if (action != null && !string.IsNullOrEmpty(action.IconName) && action.OnRowAction != null)
                {
                    actions.Add(action);
                }
            }

            return actions;
        }

        /// <summary>
        /// Keeps the screen title and the toolbar title equal. Subclasses can override to change
        /// what is shown.
        /// </summary>
        protected virtual void SetTitle(string title)
        {
            Title = title;
            ToolbarViewModel.Title = title;
        }

        /// <summary>
        /// Formats the toolbar count. With a user filter or the insemination filter selected, it
        /// reads "after/total", otherwise it is Meta.RowCount. Example: the default filter captures
        /// 120, and a user filter leaving 30 shows "30/120". Without meta the count stays null.
        /// </summary>
        private void SetupToolbar()
        {
            ToolbarViewModel.RowCount = null;
            var hasFilter = SortFilterModel.GetHasFilter();

            if (ReportResponse != null && ReportResponse.Meta != null)
            {
                PastReportTime = ReportResponse.Meta.ReportTime?.ToString();
                SetToolbarIcon();

                // Captures the total only while the default filter is the sole filter and nothing
                // has been captured yet.
                if (SortFilterModel.HasFilterDefualt && !hasFilter && string.IsNullOrEmpty(DefaultRowTotalFilter))
                {
                    DefaultRowTotalFilter = ReportResponse.Meta.RowCount.ToString();
                }

                if (hasFilter || (InsemFilter != null && InsemFilter.IsSelected))
                {
                    if (!string.IsNullOrEmpty(DefaultRowTotalFilter))
                    {
                        // Uses the captured default total when there is one, otherwise the
                        // server's RowTotal.
                        ToolbarViewModel.RowCount = $"{ReportResponse.Meta.RowTotalAfterFilter}/{DefaultRowTotalFilter}";
                    }
                    else
                    {
                        ToolbarViewModel.RowCount = $"{ReportResponse.Meta.RowTotalAfterFilter}/{ReportResponse.Meta.RowTotal}";
                    }
                }
                else
                {
                    ToolbarViewModel.RowCount = ReportResponse?.Meta.RowCount.ToString();
                }

            }
        }

        /// <summary>
        /// The sort icon is set only for three report names, compared case-insensitively, and only
        /// while the insemination filter is visible. In every other case SortIcon keeps its
        /// previous value.
        /// </summary>
        private void SetToolbarIcon()
        {
            ToolbarViewModel.IconName = ReportHelper.GetToolbarRightIcon(ReportResponse.Meta.ReportType);
            ToolbarViewModel.FilterIcon = "filter_add";

            if (InsemFilter.IsVisible)
            {
                switch (ReportResponse.Meta.ReportName.ToLower())
                {
                    case "animalsinheat":
                        ToolbarViewModel.SortIcon = "breeding";
                        break;
                    case "feedingefficiency":
                        ToolbarViewModel.SortIcon = "farm";
                        break;
                    case "animaldistress":
                        ToolbarViewModel.SortIcon = "distress";
                        break;
                }
            }
        }

        /// <summary>
        /// Subscribes at most once and handles the message on the main thread. OnRefreshMessage
        /// unsubscribes, so each subscription serves one message.
        /// </summary>
        private void RegisterRefreshMessage()
        {
            if (_refreshMessageToken != null) return;
            _refreshMessageToken = AppServices.MvxMessenger.SubscribeOnMainThread<Messages.RefreshMessage>(r =>
            {
                OnRefreshMessage(r.ToRefresh);
            });
        }

        private void UnregisterRefershMessage()
        {
            if (_refreshMessageToken == null) return;
            AppServices.MvxMessenger.Unsubscribe<Messages.RefreshMessage>(_refreshMessageToken);
            _refreshMessageToken = null;
        }

        /// <summary>
        /// The incoming value overwrites NeedToRefesh, so a message with false cancels a refresh
        /// set earlier. Subclasses can override it but must keep unsubscribing for later
        /// registrations to work.
        /// </summary>
        public virtual void OnRefreshMessage(bool toRefresh)
        {
            UnregisterRefershMessage();
            NeedToRefesh = toRefresh;
        }

        /// <summary>
        /// Same steps as GetArgsForAction, but with the TagManagement category. The row title is
        /// looked up by RowNumber as the entity name.
        /// </summary>
        private async Task OpenAssingedRenrevelAction(ReportActionItem item)
        {
            CloseSwipe = true;

            var eventActionModel = EventsHelper.GetEventActionModel(new AvailableEventsModel() { Category = EventsCategories.TagManagement, IsEnabled = true, IsVisible = true, Type = EventType.AssignRenrevelTag });

            var entity = ReportItems.FirstOrDefault(r => r.RowNumber == item.RowNumber);
            eventActionModel.EntityName = entity?.DisplayTitle;
            eventActionModel.EntityId = item.EntityId;

            var initParams = new InitParamsWithType<ClientNavigation>
            {
                JsonParams = JsonConvert.SerializeObject(eventActionModel),
                Paramater = ClientNavigation.ReportsEvents,
            };

            RegisterRefreshMessage();

            AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "change_tag", IsFinishingEntity);
            await AppServices.NavigationService.NavigateToView<AssignRenrevelTagActionViewModel, InitParamsWithType<ClientNavigation>>(initParams);
        }

        /// <summary>
        /// Ends the active do-not-breed event with an end time one minute before now. The event id
        /// and start come from AdditionalInfo when present. On success it only subscribes for a
        /// refresh, without reloading, and analytics is tracked on success and on failure.
        /// </summary>
        private async Task DoNotBreedActionOff(ReportActionItem item)
        {
            try
            {
                IsLoading = true;
                CloseSwipe = true;

                var model = new DoNotBreedEventModel()
                {
                    AnimalId = item.EntityId,
                    EndDate = DateTime.Now.AddMinutes(-1),
                    Type = EventType.DoNotBreed
                };

                if (item.AdditionalInfo.IsNotNull())
                {
                    model.EventId = item.AdditionalInfo.EventId;
                    model.StartDateTime = item.AdditionalInfo.EventStartDateTime;
                }

                var result = await AppServices.DataService.StopEvent(model);

                if (result.HasError || result.Data == null)
                {
                    ErrorHelper.ShowCowError(result.ErrorMessage, TextSource[nameof(Text.General_ErrorTitle)]);
                }
                else
                {
                    RegisterRefreshMessage();
                    AppServices.NotifyUserProvider.ShowDone();
                }

                AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "do_not_breed_off", IsFinishingEntity);
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// On success the report reloads at once, because no other screen is opened to send a
        /// refresh message.
        /// </summary>
        private async Task RemoveFromCulled(ReportActionItem item)
        {
            try
            {
                IsLoading = true;
                CloseSwipe = true;
                var result = await AppServices.DataService.RemoveAnimalFromCulled(new IsCulledRequests(item.EntityId, false));

                if (!result.SucessWithData)
                {
                    ErrorHelper.ShowErrorModel(result, nameof(Text.General_ErrorTitle));
                }
                else
                {
                    NeedToRefesh = true;
                    await RefreshData();
                }
                AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "cancel_culling", IsFinishingEntity);
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Picks the remove call by report type: groups use the finishing or regular call, and
        /// branches use the finishing call only. Other types leave result null, which shows the
        /// error below. Successful removal reloads at once.
        /// </summary>
        private async Task RemoveEntity(ReportActionItem item)
        {
            try
            {
                IsLoading = true;
                CloseSwipe = true;
                WebResult<ErrorModelResult> result = null;
                var errorHeader = nameof(Text.General_ErrorTitle);

                switch (ReportResponse.Meta.ReportType)
                {
                    case ReportKeyType.Group:
                        AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "remove_group", IsFinishingEntity);

                        if (IsFinishingEntity)
                        {
                            result = await AppServices.DataService.RemoveGroupFinishing(item.EntityId);
                        }
                        else
                        {
                            result = await AppServices.DataService.RemoveGroup(item.EntityId);
                        }

                        // Group failures use a group-specific error title, other failures the
                        // generic one.
                        errorHeader = nameof(Text.BullError_DeleteGroupFailed);
                        break;
                    case ReportKeyType.Branch:
                        AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "remove_branch", IsFinishingEntity);
                        result = await AppServices.DataService.RemoveBranchFinishing(item.EntityId);
                        break;
                    default:
                        AppServices.LogService.LogInfoAndBreak(string.Format("Missing Report Key Type {0} , For RemoveEntity", ReportResponse.Meta.ReportType));
                        break;
                }

                if (result == null || result.HasError)
                {
                    ErrorHelper.ShowErrorModel(result, errorHeader, "GuardianSans-Medium", "GuardianSans-Light", "caution");
                }
                else
                {
                    NeedToRefesh = true;
                    await RefreshData();
                }
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }

            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Pattern shared by the action openers below: close the swipe, build the args, subscribe
        /// for a refresh, track analytics, then navigate. The event screen's RefreshMessage sets
        /// NeedToRefesh before this screen reappears.
        /// </summary>
        private async Task OpenBreedingAction(ReportActionItem item)
        {
            CloseSwipe = true;
            var initParams = GetArgsForAction(EventsCategories.ReproductionAndGeneral, item, EventType.Breeding);

            RegisterRefreshMessage();
            AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "breeding", IsFinishingEntity);
            await AppServices.NavigationService.NavigateToView<BreedingActionViewModel, InitParamsWithType<ClientNavigation>>(initParams);
        }

        private async Task OpenDoNotBreedAction(ReportActionItem item)
        {
            CloseSwipe = true;
            var initParams = GetArgsForAction(EventsCategories.ReproductionAndGeneral, item, EventType.DoNotBreed);

            RegisterRefreshMessage();
            AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "do_not_breed_on", IsFinishingEntity);
            await AppServices.NavigationService.NavigateToView<DoNotBreedActionViewModel, InitParamsWithType<ClientNavigation>>(initParams);
        }

        private async Task OpenAbortionAction(ReportActionItem item)
        {
            CloseSwipe = true;

            var initParams = GetArgsForAction(EventsCategories.ReproductionAndGeneral, item, EventType.Abortion);

            RegisterRefreshMessage();
            AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "abortion", IsFinishingEntity);
            await AppServices.NavigationService.NavigateToView<AbortionActionViewModel, InitParamsWithType<ClientNavigation>>(initParams);
        }

        /// <summary>
        /// Opens the pregnancy screen with the UncertainPregnancyCheck event type.
        /// </summary>
        private async Task OpenPregnancyCheckAction(ReportActionItem item)
        {
            CloseSwipe = true;
            var initParams = GetArgsForAction(EventsCategories.ReproductionAndGeneral, item, EventType.UncertainPregnancyCheck);

            RegisterRefreshMessage();
            AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "pregnancy_check", IsFinishingEntity);
            await AppServices.NavigationService.NavigateToView<PregnancyActionViewModel, InitParamsWithType<ClientNavigation>>(initParams);
        }

        private async Task OpenSortingGateAction(ReportActionItem item)
        {
            CloseSwipe = true;
            // Passes ClientNavigation.None, so GetArgsForAction leaves Paramater unset for this
            // screen.
            var initParams = GetArgsForAction(EventsCategories.ReproductionAndGeneral, item, EventType.SortAnimal, ClientNavigation.None);

            RegisterRefreshMessage();
            AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "sort_gate", IsFinishingEntity);
            await AppServices.NavigationService.NavigateToView<SortAnimalActionViewModel, InitParamsWithType<ClientNavigation>>(initParams);
        }

        private async Task OpenCullingAction(ReportActionItem item)
        {
            CloseSwipe = true;
            var initParams = GetArgsForAction(EventsCategories.ReproductionAndGeneral, item, EventType.Culling);

            RegisterRefreshMessage();
            AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "cull", IsFinishingEntity);
            await AppServices.NavigationService.NavigateToView<CullingActionViewModel, InitParamsWithType<ClientNavigation>>(initParams);
        }

        /// <summary>
        /// Opens AddBullViewModel with the row's entity as EntityTypes.Group, with no event-action
        /// JSON.
        /// </summary>
        private async Task EditGroupAction(ReportActionItem item)
        {
            CloseSwipe = true;

            RegisterRefreshMessage();
            AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "edit", IsFinishingEntity);
            await AppServices.NavigationService.NavigateToView<AddBullViewModel, AddEntityModelArgs>(new AddEntityModelArgs(item.EntityId, EntityTypes.Group, IsFinishingEntity));
        }

        /// <summary>
        /// Opens AddBullViewModel with the row's entity as EntityTypes.Male.
        /// </summary>
        private async Task AddBullAction(ReportActionItem item)
        {
            CloseSwipe = true;

            RegisterRefreshMessage();
            AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "add_bull", IsFinishingEntity);
            await AppServices.NavigationService.NavigateToView<AddBullViewModel, AddEntityModelArgs>(new AddEntityModelArgs(item.EntityId, EntityTypes.Male, IsFinishingEntity));
        }

        private async Task ChangeGroupAction(ReportActionItem item)
        {
            CloseSwipe = true;
            var initParams = GetArgsForAction(EventsCategories.ReproductionAndGeneral, item, EventType.ChangeGroup);

            RegisterRefreshMessage();
            AppServices.AnalyticBizModelProvider.TrackEvent("report_list_action_click", "change_group", IsFinishingEntity);
            await AppServices.NavigationService.NavigateToView<ChangeGroupActionViewModel, InitParamsWithType<ClientNavigation>>(initParams);
        }

        /// <summary>
        /// IsLoading doubles as a guard, so a second tap during navigation is ignored. It skips
        /// reports whose meta navigation is None unless they are Tag reports, and rows without an
        /// id. Tag rows open the cow card, and entity rows open the card presenter.
        /// </summary>
        protected async Task NavigationAction(ReportRowViewModel row)
        {
            try
            {
                if (IsLoading || (ReportResponse?.Meta?.Navigation == Navigation.None && ReportResponse.Meta.ReportType != ReportKeyType.Tag) || row?.NavigationId == null)
                    return;

                IsLoading = true;

                AppServices.AnalyticBizModelProvider.TrackEvent("report_navigate_to_entity", ReportResponse.Meta.ReportType.ToString(), IsFinishingEntity);

                switch (ReportResponse.Meta.ReportType)
                {
                    case ReportKeyType.Tag:
                        var initParams = new InitParams
                        {
                            EntityId = row.NavigationId.Value,
                            StringValue = ReportResponse.Meta.ReportName,
                        };

                        // The title is cleared before leaving. SetTitle restores it from meta on
                        // the next RefreshData.
                        Title = "";
                        await AppServices.NavigationService.NavigateToView<CowCardViewModel, InitParams>(initParams);

                        break;
                    case ReportKeyType.Group:
                    case ReportKeyType.Branch:
                    case ReportKeyType.Cow:
                    case ReportKeyType.Male:
                    case ReportKeyType.Female:

                        var args = GetNavigationParams(row);
                        if (args != null)
                        {
                            Title = "";
                            await AppServices.NavigationService.NavigateToView<CardsPresenterViewModel, CardPresnterArgs>(args);
                        }

                        break;

                    default:
                        AppServices.LogService.LogInfoAndBreak(string.Format("Missing Report Key Type {0}, For NavigationAction Click", ReportResponse.Meta.ReportType));
                        break;
                }
                // Subscribed after navigating, so an edit made on the entity screen can mark this
                // report for reload.
                RegisterRefreshMessage();
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Report-level navigation wins unless it is null or SpecialField. In those cases the row's
        /// own entry, matched by RowNumber, is used, and without one NavigationParams keeps its
        /// default.
        /// </summary>
        private CardPresnterArgs GetNavigationParams(ReportRowViewModel row)
        {
            CardPresnterArgs args = null;

            if (row.NavigationId != null)
            {
                args = new CardPresnterArgs
                {
                    EntityId = row.NavigationId.Value,
                    KeyType = ReportResponse.Meta.ReportType,
                    ReportName = ReportResponse.Meta.ReportName,
                    Entitys = ReportItems.Where(item => item.NavigationId.HasValue).Select(item => new NavigationAnimalModel
                    {
                        EntityId = item.NavigationId.Value,
                        EntityName = item.DisplayTitle
                    }),
                    OperationType = CurrentItem == ApplicationPackage.Finishing ? BeefOperationType.BeefFinishing : BeefOperationType.BeefBreeding,
                };

                if (ReportResponse.Meta.Navigation != null && ReportResponse.Meta.Navigation != Navigation.SpecialField)
                {
                    args.NavigationParams = ReportResponse.Meta.Navigation.Value;
                }
                else
                {
                    var rowNavigation = ReportResponse.Navigation?.FirstOrDefault(r => r.RowNumber == row.RowNumber);
                    if (rowNavigation != null && rowNavigation.Navigation != null)
                    {
                        args.NavigationParams = rowNavigation.Navigation.Value;
                    }
                }
            }

            return args;
        }

        /// <summary>
        /// Runs on every appearance. RefreshData fetches only if NeedToRefesh is set, otherwise it
        /// rebuilds title, options and toolbar from the cached response.
        /// </summary>
        public override void OnNavigateTo()
        {
            base.OnNavigateTo();

            if (EnableRefresh)
                RefreshData().SafeFireAndForget();
        }

        /// <summary>
        /// Drops the open breeding-window dialog so it does not reappear on return.
        /// </summary>
        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();
            BreedingWindowDialogViewModel = null;
        }

        /// <summary>
        /// Called from RefreshData's finally block. Empty here, for subclasses to extend.
        /// </summary>
        public virtual void FinishLoading() { }

        /// <summary>
        /// Removes this screen's entry from the shared sort and filter collection and stops
        /// listening for refreshes. It sets the backing field directly, raising no change.
        /// NeedToRefesh is set so any later use fetches again.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            AppServices.AppRepository.SortFilterCollection.RemoveIfExist(Key);
            UnregisterRefershMessage();
            ReportResponse = null;
            _reportItems = null;
            NeedToRefesh = true;
        }

        /// <summary>
        /// Given to the sort screen so it can save sorting through the subclass's call.
        /// </summary>
        private Task<WebResult<ReportSortSavingModel>> SavePreferences()
        {
            return UpdateSortingApiCall();
        }

        /// <summary>
        /// Serializes the event action model, with the row title as entity name and the row's
        /// entity id, into JsonParams. Passing ClientNavigation.None leaves Paramater at its
        /// default, and otherwise it is set to the given value, ReportsEvents unless stated.
        /// </summary>
        private InitParamsWithType<ClientNavigation> GetArgsForAction(EventsCategories eventCat, ReportActionItem item, EventType eventType, ClientNavigation navigation = ClientNavigation.ReportsEvents)
        {
            var eventActionModel = EventsHelper.GetEventActionModel(new AvailableEventsModel() { Category = eventCat, IsEnabled = true, IsVisible = true, Type = eventType });

            var entity = ReportItems.FirstOrDefault(r => r.RowNumber == item.RowNumber);
            eventActionModel.EntityName = entity?.DisplayTitle;
            eventActionModel.EntityId = item.EntityId;

            var initParams = new InitParamsWithType<ClientNavigation>
            {
                JsonParams = JsonConvert.SerializeObject(eventActionModel)
            };

            if(navigation != ClientNavigation.None)
            {
                initParams.Paramater = navigation;
            }
            
            return initParams;
        }
    }
}
