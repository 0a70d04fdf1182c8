/*
 * Drives the wand screen: it picks an action, connects a wand reader suited to that action, turns
 * each read into a result row or dialog, and mirrors the results in WandActionHelper. Initialize
 * sets up the helpers, restores earlier results and opens the action picker; the helper's
 * OnNewActionSelected event then either offers a resume or clears, and starts reading. Only one
 * dialog shows at a time, through CurrentDialogVm. A 30-minute inactivity timer, restarted on each
 * read, stops reading and reports a connection failure when it runs out.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Wand;
using ObroMex.Core.Models.Wand.WandReaders;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Resources;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.Wand
{
    public class WandResultReportViewModel : BaseViewModel<InitParams>
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread.
        /// </summary>
        private Timer _wandReadsTimer;
        private WandActionModel _selectedAction;
        private WandReader _wandReader;
        /// <summary>
        /// Set when the user is sent to device settings, so that OnNavigateTo reloads the devices
        /// and restarts reads on return.
        /// </summary>
        private bool _navigateToSettings;
        private IDialogViewModel _currentDialogVm;
        private ObservableCollection<ClickableItemWrapper<WandResultReportItem>> _results;
        private bool _mainViewVisible;
        private string _subTitle;
        private string _iconName;
        private string _resultsCount;
        private ICommand _selectNewActionCommand;
        private List<BluetoothDeviceModel> _pairedWandDevicesList = new List<BluetoothDeviceModel>();

        public IDialogViewModel CurrentDialogVm {
            get => _currentDialogVm;
            // Replacing the dialog closes a scanning dialog that is still showing, so an error or
            // result can take its place without leaving it open.
            set
            {
                if ((_currentDialogVm as WandScanningViewModel) != null)
                    ((WandScanningViewModel)_currentDialogVm).CloseDialog();

                SetProperty(ref _currentDialogVm, value);
            }
        }

        public List<BluetoothDeviceModel> PairedWandDevicesList
        {
            get => _pairedWandDevicesList;
            set => SetProperty(ref _pairedWandDevicesList, value);
        }

        public ObservableCollection<ClickableItemWrapper<WandResultReportItem>> Results
        {
            get => _results;
            set => SetProperty(ref _results, value);
        }

        public bool MainViewVisible
        {
            get => _mainViewVisible;
            set => SetProperty(ref _mainViewVisible, value);
        }

        public string SubTitle
        {
            get => _subTitle;
            set => SetProperty(ref _subTitle, value);
        }

        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        public string ResultsCount
        {
            get => _resultsCount;
            set => SetProperty(ref _resultsCount, value);
        }

        public ICommand SelectNewActionCommand => _selectNewActionCommand ??= new MvxAsyncCommand(OnSelectNewAction);

        public override async Task Initialize()
        {
            IsLoading = true;
            await base.Initialize();
            AppServices.AnalyticBizModelProvider.TrackView("wand",
                AppServices.BizModelRepository.IsFinishingPackage);

            try
            {
                // 1.8 million milliseconds is 30 minutes
                _wandReadsTimer = new Timer(1800000);
                _wandReadsTimer.Elapsed += WandReadsTimer_Elapsed;
                // Both helpers are set up before the device list and the event subscription,
                // because the following steps read WandActionHelper.LastResultParams.
                await WandDeviceHelper.InitializeHelper();
                await WandActionHelper.InitializeHelper(AppServices);
                await InitWandDevicesList();
                WandActionHelper.OnNewActionSelected += WandActionHelper_OnNewActionSelected;

                Title = TextSource["Wand_Title"];
                // Restores the previous session's rows and subtitle; otherwise the result view
                // starts empty and hidden.
                if (WandActionHelper.LastResultParams != null)
                {
                    MainViewVisible = true;
                    var items = WandActionHelper.LastResultParams.ResultItems.Select(resultItem => new ClickableItemWrapper<WandResultReportItem>(resultItem, OnResultClick));
                    Results = new ObservableCollection<ClickableItemWrapper<WandResultReportItem>>(items);
                    SubTitle = WandActionHelper.LastResultParams.ActionModel.Title;
                }
                else
                {
                    Results = new ObservableCollection<ClickableItemWrapper<WandResultReportItem>>();
                    MainViewVisible = false;
                }

                ResetCounter();
                // Attached to the collection that was just assigned. Building a collection from
                // items raises no change events, so restored rows are not sent back to
                // WandActionHelper as new ones.
                Results.CollectionChanged += Results_CollectionChanged;
                // The action picker opens on every entry, even when earlier results were restored.
                await OnSelectNewAction();
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Because this method is async void, the caller does not wait for StopWandReads. The
        /// collection, helper and timer handlers are detached before it runs.
        /// </summary>
        public override async void OnDestroy()
        {
            base.OnDestroy();
            if (Results != null)
                Results.CollectionChanged -= Results_CollectionChanged;
            WandActionHelper.OnNewActionSelected -= WandActionHelper_OnNewActionSelected;
            _wandReadsTimer.Elapsed -= WandReadsTimer_Elapsed;
            await StopWandReads();
        }

        public override async void OnNavigateTo()
        {
            if (_navigateToSettings)
            {
                await InitWandDevicesList(true);
            }
            base.OnNavigateTo();
        }

        /// <summary>
        /// Fills PairedWandDevicesList from WandDeviceHelper.GetWands. If Bluetooth is reported
        /// off, it shows the scanning dialog and polls once a second up to five times (about 5 s),
        /// stopping early on any other result, and then closes the dialog. When startWandReads is
        /// set, reads start only on BluetoothError.None; any other result is shown as the
        /// Bluetooth-off error.
        /// </summary>
        private async Task InitWandDevicesList(bool startWandReads = false)
        {
            PairedWandDevicesList.Clear();
            (List<BluetoothDeviceModel>, BluetoothError) results = await WandDeviceHelper.GetWands();
            if (results.Item2 == BluetoothError.BluetoothIsOff)
            {
                int maxAttempts = 5;
                CurrentDialogVm = new WandScanningViewModel(OnWandScanningTimeout);

                for (var i = 0; i < maxAttempts; i++)
                {
                    await Task.Delay(1000);
                    results = await WandDeviceHelper.GetWands();
                    if (results.Item2 != BluetoothError.BluetoothIsOff)
                        break;
                }

                ((WandScanningViewModel)CurrentDialogVm).CloseDialog();
            }

            // A null device list becomes an empty one, so bindings never get null.
            PairedWandDevicesList = results.Item1 ?? new List<BluetoothDeviceModel>();
            if (startWandReads)
            {
                if (results.Item2 == BluetoothError.None)
                {
                    await StartWandReads();
                }
                else
                {
                    await HandleWandError(BluetoothError.BluetoothIsOff);
                }
            }
        }

        /// <summary>
        /// Passed to each scanning dialog. On timeout it stops reads, closes the dialog if it is
        /// still current and shows the connection-failure error.
        /// </summary>
        private async Task OnWandScanningTimeout()
        {
            await StopWandReads();
            if ((CurrentDialogVm as WandScanningViewModel) is WandScanningViewModel dialog)
                dialog.CloseDialog();
            await HandleWandError(BluetoothError.FailedToConnect);
        }

        /// <summary>
        /// Sends added and removed rows to WandActionHelper on a background task that is not
        /// awaited, so ResetCounter runs at once, possibly before the helper is updated. Clear
        /// raises a Reset event with no items, so nothing is sent then; callers clear the helper
        /// themselves.
        /// </summary>
        private void Results_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Task.Run(async () =>
            {
                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems)
                    {
                        await WandActionHelper.AddResultItem(((ClickableItemWrapper<WandResultReportItem>)item).Item);
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        await WandActionHelper.RemoveResultItem(((ClickableItemWrapper<WandResultReportItem>)item).Item);
                    }
                }
            });

           ResetCounter();
        }

        /// <summary>
        /// Loads the options from WandActionHelper into the picker dialog. Errors are logged and
        /// not rethrown, so Initialize still completes.
        /// </summary>
        private async Task OnSelectNewAction()
        {
            try
            {
                IsLoading = true;
                List<WandActionModel> actionsList = await WandActionHelper.GetActionSelectionOptions();
                CurrentDialogVm = new WandActionSelectViewModel(actionsList);
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Compares error-free rows with all rows. With 5 rows, 2 of them with errors, the text is
        /// "3/5"; a null Results gives "0/0".
        /// </summary>
        private void ResetCounter()
        {
            int resultsCount = 0;
            int resultsTotal = 0;
            if (Results != null)
            {
                resultsTotal = Results.Count;
                resultsCount = Results.Count(result => !result.Item.HasError);
            }
           ResultsCount = $"{resultsCount}/{resultsTotal}";
        }

        /// <summary>
        /// Runs when a new action is chosen: it records analytics, stores the action, then either
        /// offers to resume or clears and restarts reading.
        /// </summary>
        private async Task WandActionHelper_OnNewActionSelected(WandActionModel selectedAction)
        {
            MainViewVisible = true;

            string componentName = null;
            string actionName = null;

            // Maps the action to analytics names. When no case sets actionName, for example a
            // WorkingListBasedOn value not listed, nothing is tracked.
            switch (selectedAction.ActionType)
            {
                case WandActionType.PairEidAndFlex:
                    componentName = "flex_tag_assignment";
                    actionName = "by_eid";
                    break;
                case WandActionType.AssignFlex:
                    componentName = "flex_tag_assignment";
                    actionName = "by_cow";
                    break;
                case WandActionType.AssignEid:
                    componentName = "eid_tag_assignment";
                    actionName = "by_cow";
                    break;
                case WandActionType.WorkingList:
                    componentName = "working_list";
                    switch (selectedAction.WorkingListBasedOn)
                    {
                        case WorkingListBasedOn.Report:
                            actionName = "report_only";
                            break;
                        case WorkingListBasedOn.Animal:
                            actionName = "cows_only";
                            break;
                        case WorkingListBasedOn.ReportAndAnimal:
                            actionName = "report_and_cows";
                            break;
                    }
                    break;
            }

            if (actionName != null)
            {
                AppServices.AnalyticBizModelProvider.TrackEvent("wand", componentName, actionName);
            }

            _selectedAction = selectedAction;
            SubTitle = selectedAction.Title;

            // Resume is offered only when the stored session used the same action type and working
            // list and holds at least one result.
            var resumeAvailable = WandActionHelper.LastResultParams.ActionModel.ActionType == selectedAction.ActionType
                && WandActionHelper.LastResultParams.ActionModel.WorkingListId == selectedAction.WorkingListId
                && WandActionHelper.LastResultParams.ResultItems.Count > 0;

            // The current reader is stopped before either branch, so its reads cannot reach a list
            // that is being resumed or cleared.
            await StopWandReads();

            if (resumeAvailable)
            {
                // The resume dialog gets ResumeClearAction to start fresh and StartWandReads to
                // continue with the kept rows.
                CurrentDialogVm = new WandResumeActionViewModel(ResumeClearAction, StartWandReads);
            }
            else
            {
                // The helper is cleared on its own because Results.Clear does not report each
                // removed row.
                await WandActionHelper.ClearResultItems();
                Results?.Clear();
                await StartWandReads();
            }
        }

        /// <summary>
        /// Builds and connects a reader for the selected action, falling back to the stored
        /// session's action, and does nothing when neither exists. The scanning dialog shows during
        /// connection and is closed at the end if it is still current; if an error dialog replaced
        /// it, the setter has already closed it.
        /// </summary>
        private async Task StartWandReads()
        {
            if (_selectedAction == null && WandActionHelper.LastResultParams == null)
                return;

            // Starts the 30-minute inactivity window before connecting.
            ResetWandReadsTimer();

            CurrentDialogVm = new WandScanningViewModel(OnWandScanningTimeout);

            if (_selectedAction == null)
                _selectedAction = WandActionHelper.LastResultParams.ActionModel;

            switch (_selectedAction.ActionType)
            {
                case WandActionType.PairEidAndFlex:
                    _wandReader = new PairEidAndFlexWandReader(AppServices, SetIsLoading);
                    break;
                case WandActionType.AssignFlex:
                    _wandReader = new AssignFlexTagWandReader(AppServices);
                    break;
                case WandActionType.AssignEid:
                    _wandReader = new AssignEidTagWandReader(AppServices);
                    break;
                case WandActionType.WorkingList:
                    _wandReader = new WorkingListWandReader(AppServices, SetIsLoading, _selectedAction.WorkingListId);
                    await ((WorkingListWandReader)_wandReader).FetchWorkingListResults();
                    break;
            }

            if (_wandReader != null)
            {
                // OnError is assigned, replacing any earlier handler, while OnNewReadItem is added
                // to. StopWandReads removes that handler, so an old reader stops delivering reads.
                _wandReader.OnError = HandleWandError;
                _wandReader.OnNewReadItem += WandReader_OnNewReadItem;
                BluetoothError connectResult = await _wandReader.Connect();
                if (connectResult != BluetoothError.None)
                {
                    await HandleWandError(connectResult);
                }
            }

            if ((CurrentDialogVm as WandScanningViewModel) is WandScanningViewModel dialog)
                dialog.CloseDialog();
        }

        /// <summary>
        /// Handed to readers; loading changes are ignored while the app is in the background.
        /// </summary>
        private void SetIsLoading(bool isLoading)
        {
            if (!AppServices.ApplicationContextService.IsOnBackground)
                IsLoading = isLoading;
        }

        /// <summary>
        /// Every callback restarts the inactivity timer, even one with a null item. The item's type
        /// depends on the action: a finished WandResultReportItem for PairEidAndFlex, a tag-number
        /// string for the two assign actions, and WorkingListAnimalData for working lists.
        /// </summary>
        private async Task WandReader_OnNewReadItem(object item)
        {
            ResetWandReadsTimer();

            if (item == null)
                return;

            switch (_selectedAction.ActionType)
            {
                case WandActionType.PairEidAndFlex:
                    await AddWandResultReportItem((WandResultReportItem)item);
                    break;
                // The assign dialog is fully initialized before it becomes current, and it gets
                // AddWandResultReportItem as its callback for adding a result.
                case WandActionType.AssignFlex:
                    {
                        IsLoading = true;
                        WandAssignFlexTagViewModel dialog = new WandAssignFlexTagViewModel((string)item, _wandReader, AddWandResultReportItem);
                        await dialog.InitializeViewModel();
                        CurrentDialogVm = dialog;
                        IsLoading = false;
                        break;
                    }
                case WandActionType.AssignEid:
                    {
                        IsLoading = true;
                        WandAssignEidTagViewModel dialog = new WandAssignEidTagViewModel((string)item, _wandReader, AddWandResultReportItem);
                        await dialog.InitializeViewModel();
                        CurrentDialogVm = dialog;
                        IsLoading = false;
                        break;
                    }
                case WandActionType.WorkingList:
                    await HandleNewWorkingListItem((WorkingListAnimalData)item);
                    break;
            }
        }

        /// <summary>
        /// Turning the timer off and on again restarts the interval from zero, so the 30 minutes
        /// count from the latest read.
        /// </summary>
        private void ResetWandReadsTimer()
        {
            _wandReadsTimer.Enabled = false;
            _wandReadsTimer.Enabled = true;
        }

        /// <summary>
        /// Records reads that are not manual data without the result dialog, because this method
        /// then shows its own dialog. An unassigned tag gets an error placeholder that is never
        /// added to Results; any other read gets the mini cow card.
        /// </summary>
        private async Task HandleNewWorkingListItem(WorkingListAnimalData workingListAnimalData)
        {
            if (!workingListAnimalData.ManualData)
            {
                var resultItem = new WandResultReportItem()
                {
                    AnimalId = workingListAnimalData.AnimalId,
                    AnimalName = workingListAnimalData.AnimalName,
                    FlexTagNumber = workingListAnimalData.RenrevelTagNumber.ToString(),
                    EidTagNumber = workingListAnimalData.RfIdTagNumber,
                    Title = workingListAnimalData.AnimalName,
                    WorkingListAnimalData = workingListAnimalData
                };
                await AddWandResultReportItem(resultItem, false);
            }

            if (workingListAnimalData.Unassigned)
            {
                var newItem = new WandResultReportItem()
                {
                    Title = AppServices.LocalizationService.TextSource["General_NoDataSymbol"],
                    HasError = true,
                    ShowContent = false,
                    ShowUnassigned = true,
                };
                CurrentDialogVm = new WandResultItemDialogViewModel(newItem, WandActionType.WorkingList, false);
            }
            else
            {
                CurrentDialogVm = new WandMiniCowCardViewModel(workingListAnimalData);
            }
        }

        /// <summary>
        /// Fires after 30 minutes without reads. It is disabled first so it does not fire again
        /// while the reader stops and the error is shown.
        /// </summary>
        private async void WandReadsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _wandReadsTimer.Enabled = false;
            await StopWandReads();
            await HandleWandError(BluetoothError.FailedToConnect);
        }

        /// <summary>
        /// Replaces any row with the same non-empty title, so a second read of one animal moves its
        /// row to the end; rows with empty titles are never replaced. The collection changes on the
        /// main thread because it is bound to the view. Each Remove and Add is passed on to
        /// WandActionHelper by Results_CollectionChanged.
        /// </summary>
        private async Task AddWandResultReportItem(WandResultReportItem newItem, bool showResult = true)
        {
            var existItem = Results.FirstOrDefault(item => item.Item.Title == newItem.Title && !String.IsNullOrEmpty(item.Item.Title));

            await Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(() =>
            {
                if (existItem != null)
                {
                    Results.Remove(existItem);
                }

                Results.Add(new ClickableItemWrapper<WandResultReportItem>(newItem, OnResultClick));
            });
            
            // The result dialog needs an action type, so no dialog opens when ActionType has no
            // value.
            if (showResult)
            {
                if (_selectedAction.ActionType.HasValue)
                    CurrentDialogVm = new WandResultItemDialogViewModel(newItem, _selectedAction.ActionType.Value, true);
            }
        }

        /// <summary>
        /// The read handler is detached before disconnecting so no read arrives during shutdown.
        /// The timer is disabled even when there is no reader.
        /// </summary>
        private async Task StopWandReads()
        {
            if (_wandReader != null)
            {
                _wandReader.OnNewReadItem -= WandReader_OnNewReadItem;
                await _wandReader.Disconnect();
                if ((_wandReader as WorkingListWandReader) is WorkingListWandReader workingListReader)
                    workingListReader.StopFetch();
            }

            _wandReadsTimer.Enabled = false;
        }

        /// <summary>
        /// Clears the helper's saved rows before the local list, then starts reading with an empty
        /// session.
        /// </summary>
        private async Task ResumeClearAction()
        {
            await WandActionHelper.ClearResultItems();
            Results?.Clear();
            await StartWandReads();
        }

        /// <summary>
        /// Disconnects the current reader, then shows a dialog matching the error together with its
        /// recovery action: retry, device settings or choosing another wand. Errors without a case,
        /// such as None, leave the current dialog as it is.
        /// </summary>
        private async Task HandleWandError(BluetoothError error)
        {
            string title = TextSource["WandError_NoConnection"];
            if (_wandReader != null)
                await _wandReader.Disconnect();

            switch (error)
            {
                case BluetoothError.FailedToConnect:
                    CurrentDialogVm = new WandErrorDialogViewModel(title, TextSource["WandError_FailedToConnect"], RetryConnectionToWand, TextSource["WandError_Retry"]);
                    break;
                case BluetoothError.NoPairedWand:
                    CurrentDialogVm = new WandErrorDialogViewModel(
                        title,
                        TextSource["WandError_NoPairedWand"],
                        OpenDeviceSettings,
                        TextSource["WandError_PairUsingBluetooth"]);
                    break;
                case BluetoothError.BluetoothIsOff:
                    CurrentDialogVm = new WandErrorDialogViewModel(
                        title,
                        TextSource["WandError_BluetoothIsOff"],
                        OpenDeviceSettings,
                        TextSource["WandError_TurnOnBluetooth"]);
                    break;
                case BluetoothError.WandNotCompatible:
                    CurrentDialogVm = new WandErrorDialogViewModel(
                        title,
                        TextSource["WandError_WandNotCompatible"],
                        OpenWandSelectionMenu,
                        TextSource["WandError_SelectDifferentWand"],
                        false);
                    break;
                case BluetoothError.UnsupportedAction:
                    CurrentDialogVm = new WandUnsupportedActionViewModel();
                    break;
            }
        }

        private async Task OpenWandSelectionMenu()
        {
            await Task.Delay(1);
        }

        /// <summary>
        /// The flag is set first so that coming back to this screen runs InitWandDevicesList with
        /// reads restarted.
        /// </summary>
        private async Task OpenDeviceSettings()
        {
            _navigateToSettings = true;
            if (_wandReader != null)
                await _wandReader.GoToSettings();
        }

        private async Task RetryConnectionToWand()
        {
            await StartWandReads();
        }

        /// <summary>
        /// Opens details for a tapped row, falling back to the stored session's action when rows
        /// were restored before any action was picked.
        /// </summary>
        private void OnResultClick(WandResultReportItem selectedItem)
        {
            if (_selectedAction == null)
                _selectedAction = WandActionHelper.LastResultParams.ActionModel;

            switch (_selectedAction.ActionType)
            {
                case WandActionType.PairEidAndFlex:
                case WandActionType.AssignFlex:
                case WandActionType.AssignEid:
                    CurrentDialogVm = new WandResultItemDialogViewModel(selectedItem, _selectedAction.ActionType.Value, false);
                    break;
                case WandActionType.WorkingList:
                    CurrentDialogVm = new WandMiniCowCardViewModel(selectedItem.WorkingListAnimalData);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Switches wands by stopping the old reader before the new device is made current, then
        /// starts reading again.
        /// </summary>
        public async void OnSelectedWandDeviceChanged(string address)
        {
            await StopWandReads();
            await WandDeviceHelper.SetCurrent(address);
            await StartWandReads();
        }
    }
}
