/*
 * Builds a catalogue of sample dialogs that can each be opened on demand to check how they look
 * and behave. Initialize fills DialogList with DialogTesterModel entries. Each entry is built from
 * a dialog view model, an Action or a Func<Task>, plus a label. ShowDialogCommand takes the chosen
 * entry, puts its Dialog into CurrentDialogViewModel, runs its Action and then awaits its Task.
 * Several timed entries share one delay to show an indicator and then hide it. The wand scanning
 * entry sets and clears CurrentDialogViewModel itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.LedLightning;
using ObroMex.Core.Models.Settings;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.System.Login;
using ObroMex.Core.Models.Wand;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.ApiModels;
using ObroMex.Core.ViewModels.General;
using ObroMex.Core.ViewModels.LedLightning.Reports;
using ObroMex.Core.ViewModels.Reports.Dialogs;
using ObroMex.Core.ViewModels.SortingGate.SortingReport;
using ObroMex.Core.ViewModels.SortingGate.SortingScheduler;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using ObroMex.Core.ViewModels.WorkingList;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.Settings
{
  /// <summary>
  /// Hosts the tester screen and exposes the dialog being shown through CurrentDialogViewModel. It
  /// relies on inherited members such as Title, TextSource, IsLoading and AppServices.
  /// </summary>
  public class DialogTesterRunnerViewModel : BaseViewModel<InitParams>, IViewModelWithDialog
  {
    #region Fields

    /// <summary>
    /// Backing store for the entry list; a new collection is created in Initialize and the Add
    /// methods append to it in call order.
    /// </summary>
    private ObservableCollection<DialogTesterModel> _dialogList;
    /// <summary>
    /// Dialog currently presented. It is null when the selected entry only runs an action.
    /// </summary>
    private IDialogViewModel _currentDialogViewModel;
    /// <summary>
    /// Shared wait of 5000 ms, which is 5 seconds, used by the data sharing, network and loading
    /// entries before they hide what they showed.
    /// </summary>
    private readonly int _millisecondsDelay = 5000;

    #endregion



    #region Properties

    public ObservableCollection<DialogTesterModel> DialogList
    {
      get => _dialogList;
      set => SetProperty(ref _dialogList, value);
    }

    public IDialogViewModel CurrentDialogViewModel
    {
      get => _currentDialogViewModel;
      // Raises the change notification on every assignment, even when the value is unchanged, so
      // setting the same dialog again still notifies the view.
      set
      {
        _currentDialogViewModel = value;
        RaisePropertyChanged(() => CurrentDialogViewModel);
      }
    }

    private ICommand _showDialogCommand;

    public ICommand ShowDialogCommand
    {
      get
      {
        // The command is created on first access and the same instance is returned afterwards.
        return _showDialogCommand = _showDialogCommand ?? new MvxAsyncCommand<DialogTesterModel>(OnShowDialogCommand);
      }
    }

    /// <summary>
    /// Order matters: the dialog is assigned first, then the action runs, then the task is awaited.
    /// An action that sets CurrentDialogViewModel itself therefore overrides the null placed there
    /// for action-only entries. A null entry only clears the current dialog.
    /// </summary>
    private async Task OnShowDialogCommand(DialogTesterModel dialogViewModel)
    {
      CurrentDialogViewModel = dialogViewModel?.Dialog;

      dialogViewModel?.Action?.Invoke();
      if (dialogViewModel?.Task != null)
      {
        await dialogViewModel.Task.Invoke();
      }
    }

    #endregion



    #region Methods

    /// <summary>
    /// The order of the Add calls below is the order of the entries in the list. Each run of
    /// Initialize replaces DialogList with a new collection. The wand entries are awaited because
    /// their selection options are loaded asynchronously.
    /// </summary>
    public override async Task Initialize()
    {
      await base.Initialize();

      Title = "Dialog Tester";

      DialogList = new ObservableCollection<DialogTesterModel>();

      AddYesNoDialog();

      AddShiftDialog();

      AddAnimalDialog();

      AddLedDialog();

      AddBreedingWindowDialog();

      AddWorkingListDialog();

      AddDoneDialog();

      AddLoadingDialog();

      AddNetworkDialog();

      AddErrorDialog();

      AddDeleteDialog();

      AddPremiumTrailDialog();

      await AddWandDialog();

      AddCompatibilityDialog();
    }

    /// <summary>
    /// Adds entries that are actions, not prebuilt view models. Each one asks the compatibility
    /// service for an alert or shows its dialog directly when run.
    /// </summary>
    private void AddCompatibilityDialog()
    {
      Action clientUpdateVersion = () =>
      {
        AppServices.CompatibiltyService.ShowClientUpdateVersionDialog(null);
      };
      DialogList.Add(new DialogTesterModel(clientUpdateVersion, "Client Update Version"));

      Action serverUncompatibility = () =>
      {
        var model = AppServices.CompatibiltyService.CreateAlertModel(AlertDialogTypes.InstallVersionRequired);
        // Replaces every button action on the model with an empty lambda, so pressing a button
        // does nothing beyond what the dialog itself does. The null-conditional chain skips this
        // when no model or no action list comes back.
        model?.Actions?.ForEach(a => a.Action = () => { });
        AppServices.NotifyUserProvider.ShowConfirmationDialog(model);
      };
      DialogList.Add(new DialogTesterModel(serverUncompatibility, "Server Uncompatibility"));

      Action updateVersionRequiredCantUpdate = () =>
      {
        var model = AppServices.CompatibiltyService.CreateAlertModel(AlertDialogTypes.UpdateVersionRequiredCantUpdate);
        model?.Actions?.ForEach(a => a.Action = () => { });
        AppServices.NotifyUserProvider.ShowConfirmationDialog(model);
      };
      DialogList.Add(new DialogTesterModel(updateVersionRequiredCantUpdate, "Can't Update Version Required"));

      Action updateVersionProcessing = () =>
      {
        var model = AppServices.CompatibiltyService.CreateAlertModel(AlertDialogTypes.UpdateVersionProcessing);
        model?.Actions?.ForEach(a => a.Action = () => { });
        // Processing alerts go through ShowProcessingDialog, while the other alert types here use
        // ShowConfirmationDialog.
        AppServices.NotifyUserProvider.ShowProcessingDialog(model);
      };
      DialogList.Add(new DialogTesterModel(updateVersionProcessing, "Update Version Processing"));

      Action updateVersionRequired = () =>
      {
        var model = AppServices.CompatibiltyService.CreateAlertModel(AlertDialogTypes.UpdateVersionRequired);
        model?.Actions?.ForEach(a => a.Action = () => { });
        AppServices.NotifyUserProvider.ShowConfirmationDialog(model);
      };
      DialogList.Add(new DialogTesterModel(updateVersionRequired, "Update Version Required"));

      Action installVersionProcessing = () =>
      {
        var model = AppServices.CompatibiltyService.CreateAlertModel(AlertDialogTypes.InstallVersionProcessing);
        model?.Actions?.ForEach(a => a.Action = () => { });
        AppServices.NotifyUserProvider.ShowProcessingDialog(model);
      };
      DialogList.Add(new DialogTesterModel(installVersionProcessing, "Install Version Processing"));

      // Update Version Failed
      Action updateVersionFailed = () =>
      {
        var model = AppServices.CompatibiltyService.CreateAlertModel(AlertDialogTypes.UpdateVersionFailed);
        model?.Actions?.ForEach(a => a.Action = () => { });
        AppServices.NotifyUserProvider.ShowConfirmationDialog(model);
      };
      DialogList.Add(new DialogTesterModel(updateVersionFailed, "Update Version Failed"));

      // This async lambda is stored as a plain Action. Invoke returns at the first await, so the
      // command does not wait the 5 seconds, and the alert is closed later from this lambda.
      Action dataSharingProcessing = async () =>
      {
        // The model is built here from localized texts and fixed colours instead of coming from
        // the compatibility service.
        var model = new AlertDialogModel()
        {
          LightColor = "#F4F4F4",
          AlertDialogType = AlertDialogTypes.DataSharingProcessing,
          Actions = null,
          BodyTextParagraph = TextSource["DataSharingLogIn_BodyTextParagraph"],
          NormalColor = "#1999D6",
          DarkColor = "#1999D6",
          GifAnimationName = "loading_animation_blue",
          TitleIconName = null,
          TitleText = TextSource["DataSharingLogIn_Title"],
        };

        model?.Actions?.ForEach(a => a.Action = () => { });
        AppServices.NotifyUserProvider.ShowProcessingDialog(model);

        // Waits the shared delay and then closes the alert, if it is still open.
        await Task.Delay(_millisecondsDelay);
        AppServices.NotifyUserProvider.CloseAlertDialogIfOpen();
      };
      DialogList.Add(new DialogTesterModel(dataSharingProcessing, "Data Sharing Processing"));
    }

    /// <summary>
    /// Async because the action selection dialog needs options from WandActionHelper before it can
    /// be constructed.
    /// </summary>
    private async Task AddWandDialog()
    {
      WandActionSelectViewModel actionDialog = new WandActionSelectViewModel(await WandActionHelper.GetActionSelectionOptions());
      DialogList.Add(new DialogTesterModel(actionDialog, "Wand Action Select Dialog"));
      
      string alertTitle = TextSource["WandError_NoConnection"];
      string alertMessage = TextSource["WandError_FailedToConnect"];
      string confirmationText = TextSource["WandError_Retry"];
      // The four error dialogs share the "no connection" title and pass a null button action. Only
      // the message, the button text and the button visibility change between them.
      WandErrorDialogViewModel wandFailedToConnectDialog = new WandErrorDialogViewModel(alertTitle, alertMessage, buttonAction: null, confirmationText, buttonIsVisible: true);
      DialogList.Add(new DialogTesterModel(wandFailedToConnectDialog, "Wand Error Failed To Connect"));

      alertMessage = TextSource["WandError_NoPairedWand"];
      confirmationText = TextSource["WandError_PairUsingBluetooth"];
      WandErrorDialogViewModel wandNotPairedDialog = new WandErrorDialogViewModel(alertTitle, alertMessage, buttonAction: null, confirmationText, buttonIsVisible: true);
      DialogList.Add(new DialogTesterModel(wandNotPairedDialog, "Wand Error Not Paired"));

      alertMessage = TextSource["WandError_BluetoothIsOff"];
      confirmationText = TextSource["WandError_TurnOnBluetooth"];
      WandErrorDialogViewModel bluetoothIsOff = new WandErrorDialogViewModel(alertTitle, alertMessage, buttonAction: null, confirmationText, buttonIsVisible: true);
      DialogList.Add(new DialogTesterModel(bluetoothIsOff, "Wand Error Bluetooth Is Off"));

      alertMessage = TextSource["WandError_WandNotCompatible"];
      confirmationText = TextSource["WandError_SelectDifferentWand"];
      // The only wand error variant here with its button hidden.
      WandErrorDialogViewModel wandNotCompatibleDialog = new WandErrorDialogViewModel(alertTitle, alertMessage, buttonAction: null, confirmationText, buttonIsVisible: false);
      DialogList.Add(new DialogTesterModel(wandNotCompatibleDialog, "Wand Error Not Compatible"));

      WandUnsupportedActionViewModel wandNotSupportedActionDialog = new WandUnsupportedActionViewModel();
      DialogList.Add(new DialogTesterModel(wandNotSupportedActionDialog, "Wand Unsupported Action"));

      // The scanning dialog is created anew each time the entry runs, unlike the other wand
      // dialogs, which are built once during Initialize and reused.
      Action scanning = () =>
      {
        // The close callback closes the dialog only while the current dialog is still a scanning
        // view model. It then clears the current dialog in every case.
        WandScanningViewModel wandScannerDialog = new WandScanningViewModel(async () =>
        {
          if (CurrentDialogViewModel is WandScanningViewModel wandScanningViewModel)
          {
            wandScanningViewModel.CloseDialog();
          }
          CurrentDialogViewModel = null;
          await Task.CompletedTask;
        });
        // Runs after OnShowDialogCommand has set CurrentDialogViewModel to the entry's Dialog, so
        // this assignment is the one that remains.
        CurrentDialogViewModel = wandScannerDialog;
      };
      DialogList.Add(new DialogTesterModel(scanning, "Wand Scanning"));

      WandResumeActionViewModel wandResumeActionClipboardDialog = new WandResumeActionViewModel(null, null);
      DialogList.Add(new DialogTesterModel(wandResumeActionClipboardDialog, "Wand Resume Action"));

      // Fixed sample values used to fill the result item dialog.
      WandResultReportItem wandResultReportItem = new WandResultReportItem
      {
        Title = "Foo",
        AnimalId = 555,
        AnimalName = "Foo",
        FlexTagNumber = "1234",
        EidTagNumber = "5678",
      };
      // Shown in the working list action context with workMode off.
      WandResultItemDialogViewModel resultItemWorkingListDialog = new WandResultItemDialogViewModel(
        wandResultReportItem, WandActionType.WorkingList, workMode: false);
      DialogList.Add(new DialogTesterModel(resultItemWorkingListDialog, "Wand Result Item Action"));

      // Sample working list animal with a dry status, a DimOrAge of 700 and two beeps, flagged as
      // both unassigned and manual.
      WandMiniCowCardViewModel miniAnimalCardDialog = new WandMiniCowCardViewModel(new WorkingListAnimalData()
      {
        RenrevelTagNumber = 123,
        Status = LactationStatuses.Dry,
        AnimalId = 0,
        AnimalName = "Foo",
        DimOrAge = 700,
        GroupName = "Defualt",
        Unassigned = true,
        ManualData = true,
        NumberOfBeeps = 2,
        RfIdTagNumber = "555"
      });
      DialogList.Add(new DialogTesterModel(miniAnimalCardDialog, "Wand Mini Cow Card"));

      // Both tag assignment dialogs receive the same sample tag string and null for their other
      // two arguments.
      WandAssignEidTagViewModel assignEidTagDialog = new WandAssignEidTagViewModel("123", null, null);
      DialogList.Add(new DialogTesterModel(assignEidTagDialog, "Wand Assign Eid Tag"));

      WandAssignFlexTagViewModel assignFlexTagDialog = new WandAssignFlexTagViewModel("123", null, null);
      DialogList.Add(new DialogTesterModel(assignFlexTagDialog, "Wand Assign Flex Tag"));
    }

    private void AddPremiumTrailDialog()
    {
      Action premiumTrailDialog = () =>
      {
        AppServices.NotifyUserProvider.ShowActivatePremiumTrialDialog(null);
      };
      DialogList.Add(new DialogTesterModel(premiumTrailDialog, "Premium Trail Dialog"));
    }

    private void AddDeleteDialog()
    {
      // Reuses the group routine note texts for the header and paragraph. The remaining arguments
      // are 0, null and false.
      DeleteDialogViewModel deleteVm = new DeleteDialogViewModel(TextSource["GroupRoutineNote_DeleteNoteHeader"], TextSource["GroupRoutineNote_Paragraph1"], 0, null, false);
      DialogList.Add(new DialogTesterModel(deleteVm, "Delete Dialog"));
    }

    private void AddErrorDialog()
    {
      Action errorDialog = () =>
      {
        // Shows a fixed title and message and passes null for the three remaining arguments.
        AppServices.NotifyUserProvider.ShowError("Invalid Event", "A Calving event cannot be added before or at the same time as the last calling event", null, null, null);
      };
      DialogList.Add(new DialogTesterModel(errorDialog, "Error Dialog"));
    }

    private void AddNetworkDialog()
    {
      // Stored as Func<Task>, so the command awaits the full 5 seconds before it completes.
      Func<Task> networkDialog = async () =>
      {
        // The argument is false here and true after the delay, so the network error shows and goes again.
        AppServices.NotifyUserProvider.ShowHideNetWorkError(false);

        await Task.Delay(_millisecondsDelay);

        // Uses a named argument to hide the network error that was shown above.
        AppServices.NotifyUserProvider.ShowHideNetWorkError(hide: true);
      };
      DialogList.Add(new DialogTesterModel(networkDialog, "Network Dialog"));
    }

    private void AddLoadingDialog()
    {
      Func<Task> loadingDialog = async () =>
      {
        // Sets the loading flag on this view model itself, not on a separate dialog. It is cleared
        // again after the shared delay.
        IsLoading = true;

        await Task.Delay(_millisecondsDelay);

        IsLoading = false;
      };
      DialogList.Add(new DialogTesterModel(loadingDialog, "Loading Dialog"));
    }

    private void AddDoneDialog()
    {
      Action doneDialog = () =>
      {
        AppServices.NotifyUserProvider.ShowDone();
      };
      DialogList.Add(new DialogTesterModel(doneDialog, "Done Dialog"));
    }

    private void AddWorkingListDialog()
    {
      // Builds the add-animals dialog with a null first argument and a setting model with 3 beeps,
      // report id 1 and special filters on.
      WorkingListAddAnimalsViewModel<WorkingListCreateViewModel> workingListCreate = new WorkingListAddAnimalsViewModel<WorkingListCreateViewModel>(null, new WorkingListItemModel(new WorkingListSettingApiModel()
      {
        Id = 0,
        AnimalId = 0,
        NumberOfBeeps = 3,
        ReportId = 1,
        SpecialFilters = true,
      }));
      DialogList.Add(new DialogTesterModel(workingListCreate, "Working List Add Animal"));
      
      // Supplies seven report models. Only their Name is set, and the first two arguments are
      // null.
      WorkingListAddReportViewModel<WorkingListCreateViewModel> workingListAddReport = new WorkingListAddReportViewModel<WorkingListCreateViewModel>(null, null, reports: new List<WorkingListReportModel> {
        new WorkingListReportModel(new WorkingListReportApiModel() { Name = "EarlyFreshCows" }),
        new WorkingListReportModel(new WorkingListReportApiModel() { Name = "AnestrusCows" }),
        new WorkingListReportModel(new WorkingListReportApiModel() { Name = "AnimalsInHeat" }),
        new WorkingListReportModel(new WorkingListReportApiModel() { Name = "AnimalDistress" }),
        new WorkingListReportModel(new WorkingListReportApiModel() { Name = "AnimalsToInspect" }),
        new WorkingListReportModel(new WorkingListReportApiModel() { Name = "Health" }),
        new WorkingListReportModel(new WorkingListReportApiModel() { Name = "TagMaintenanceCalls" }),
      });
      
      DialogList.Add(new DialogTesterModel(workingListAddReport, "Working List Add Report"));
    }

    private void AddBreedingWindowDialog()
    {
      // Four ranges with colours cover -4 to 26, each ending where the next begins. CurrentValue
      // 15 lies inside the third range, 8 to 23.
      BreedingWindowDialogViewModel breedingWindowDialog = new BreedingWindowDialogViewModel(new BreedingWindowWrapper(new[]
      {
        new RangeInfoWrapper(-4, 1, "#DF9226"),
        new RangeInfoWrapper(1,  8, "#FFCC08"),
        new RangeInfoWrapper(8, 23, "#B6D458"),
        new RangeInfoWrapper(23,26, "#FFCC08"),
      })
      {
        GraphType = KpiGraphType.Bar,
        CurrentValue = 15,
      }, "Defualt", "Foo", LactationStatuses.Inseminated);

      DialogList.Add(new DialogTesterModel(breedingWindowDialog, "Breeding Window"));
    }

    private void AddYesNoDialog()
    {
      // Both callbacks are null, and the texts and colours are set through the initializer.
      YesNoDialogViewModel yesNoDialog = new YesNoDialogViewModel(null, null)
      {
        DialogTitle = TextSource["EventActionView_AddBull"],
        DialogText = TextSource["AddBullTextDialog_Message"],
        DialogSecondText = TextSource["AddBullSecondTextDialog_Message"],
        YesButtonColor = "#1999D6",
        NoButtonColor = "#2978A0",
        DialogTextColor = "#1999D6",
      };
      
      DialogList.Add(new DialogTesterModel(yesNoDialog, "Yes No Dialog"));
    }

    /// <summary>
    /// Builds a shift dialog with a random number of sample tasks, so its content differs each time
    /// Initialize runs.
    /// </summary>
    private void AddShiftDialog()
    {
      DateTime now = DateTime.Now;
      int shiftId = 0;
      string userName = "Foo";
      var tasks = new List<SortingTaskModel>();
      var random = new Random();
      // Next's upper bound is exclusive, so this gives between 5 and 19 tasks.
      var countOftasks = random.Next(5, 20);

      for (int i = 0; i < countOftasks; i++)
      {
        // Next(1, 5) yields 1 to 4, which is cast to the task type. Only the Animals and Report
        // cases get metadata; any other value leaves Meta unset.
        SchedulerTaskModel model = new SchedulerTaskModel()
        {
          Type = (SchedulerTaskType)random.Next(1, 5)
        };
        switch (model.Type)
        {
          case SchedulerTaskType.Animals:
            model.Meta = new SchedulerTaskMetadataModel
            {
              QuickSort = random.Next(0, 2) == 1
            };
            break;
          case SchedulerTaskType.Report:
            model.Meta = new SchedulerTaskMetadataModel
            {
              ReportName = (SortingReportType)random.Next(1, 12)
            };
            break;
        }

        // The helper supplies the TaskName, IconName and TintColor that are copied into the
        // sorting task below.
        SchedulerTaskModel appModel = SchedulerHelper.CreateAppointmentTask(model);

        // Type here comes from a second random draw, independent of the type used to derive the
        // name and icon above. Comments number the tasks from 1, so the first task reads "Task
        // Number 1".
        tasks.Add(new SortingTaskModel()
        {
          TaskId = 0,
          Type = (SchedulerTaskType)random.Next(1, 5),
          Comment = string.Format("Task Number {0}", i + 1),
          Date = now,
          PenId = 0,
          TaskName = appModel.TaskName,
          IconName = appModel.IconName,
          TintColor = appModel.TintColor
        });
      }

      // Receives an empty scheduler task list and a selector that always returns "Foo". The sample
      // tasks reach the dialog through GroupedTasks. The title shows the current date in
      // day/month/year form, followed by the localized shift word and the user name.
      var shiftDialog = new ShiftDialogViewModel(new List<SchedulerTaskModel>(), x => "Foo")
      {
        Title = $"{now:dd/MM/yyyy} - {TextSource["SortingShift"]} {userName}",
        ShiftId = shiftId,
        ShiftDate = now,
        CurrentDate = now,
        IsPastShift = false,
        GroupedTasks = new ObservableCollection<SortingTaskModel>(tasks)
      };

      DialogList.Add(new DialogTesterModel(shiftDialog, "Shift Dialog"));
    }

    private void AddAnimalDialog()
    {
      // This dialog is filled through Init after construction rather than through its constructor.
      AnimalDialogViewModel animalDialog = new AnimalDialogViewModel();

      animalDialog.Init(new AnimalItem
      {
        AnimalId = "555",
        AnimalName = "Foo",
        SortingComment = "Bar",
        DimAge = "666",
        AnimalGroup = "Defualt",
        LactationStatus = LactationStatuses.Open.ToString(),
        SortedTime = DateTime.Now.TimeOfDay.ToString(),
        EntityId = 0,
        AnimalSortedStatus = AnimalSortedStatus.Sorted,
        SortedBeforeEnteringPlan = false,
        AnimalSortingReason = new SortingReasonModel
        {
          MainReason = "Bla",
          OtherReason = new List<string> { "Alb", "Vla" }
        },
        AnimalItemTextColor = "#59595C",
        AnimalItemColor = ReportHelper.GetAnimalItemColor(AnimalSortedStatus.Sorted)
      });

      DialogList.Add(new DialogTesterModel(animalDialog, "Animal Dialog"));
    }

    private void AddLedDialog()
    {
      // Sample LED report item with the light on. The second constructor argument is null.
      LedMiniCowCardViewModel miniCowCardDialog = new LedMiniCowCardViewModel(new LedReportItem
      {
        AnimalId = 0,
        AnimalName = "Foo",
        IsLedOn = true,
        DimAge = 666,
        GroupName = "Defualt",
        LactationStatus = LactationStatuses.Open,
      }, null);

      DialogList.Add(new DialogTesterModel(miniCowCardDialog, "Led Mini Cow Dialog"));
    }

    #endregion
  }
}
