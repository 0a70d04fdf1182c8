/*
 * Loads an existing breeding or finishing group so the user can edit its name, number, branch,
 * heat index threshold and assigned bulls, then sends the changes back through the data service.
 * Initialize fetches the group metadata and group details in parallel, fills the bound properties
 * and builds one AddBullWrapper per assigned bull. Each setter that feeds validation also clears
 * the shown error and recomputes whether saving is allowed. Bull rows call back into this view
 * model to open menus, remove themselves, pick sires with autocomplete and leave for the new-sire
 * or manage-sire screens. A sire picked on those screens comes back through the cache's temp
 * object and is written into the row stored in _currentWrapper.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.Models.Enums;
using MvvmCross.Commands;
using System.Linq;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Group.Breeding;
using ObroMex.Core.Models.Group.Finishing;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Core.ViewModels.General;
using ObroMex.Core.Messages;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.ViewModels.AddEntity.Bull
{
    /// <summary>
    /// Implements IViewModelWithDialog so confirmation dialogs can be shown by assigning
    /// CurrentDialogViewModel.
    /// </summary>
    public class AddBullViewModel : BaseAddEntityViewModel, IViewModelWithDialog
    {
        #region Private members
        /// <summary>
        /// Holds either breeding or finishing metadata after Initialize; its runtime type decides
        /// how InitCollections builds the branch list, whether a finishing save sends a branch
        /// name, and whether RestoreCommand can read a default threshold.
        /// </summary>
        private BaseGroupsDetailsModel _metaData;
        /// <summary>
        /// Group card loaded in Initialize; its AssignedBulls are the baseline that OnSaveCommand
        /// compares against to detect added and removed bulls.
        /// </summary>
        private BaseGroupCardModel _groupDetails;
        /// <summary>
        /// Row whose add-sire or manage-sire action started the last navigation; OnNavigateTo fills
        /// its Bull from the cache only while that row is still empty.
        /// </summary>
        private AddBullWrapper _currentWrapper;
        #endregion

        #region Commands

        private ICommand _restoreCommand;
        /// <summary>
        /// Resets the threshold text to the metadata default; it does nothing before metadata is
        /// loaded or when the metadata is the finishing kind.
        /// </summary>
        public ICommand RestoreCommand => _restoreCommand ?? (_restoreCommand = new MvxCommand(SetHeatIndexThreshold));

        private ICommand _addBullCommand;
        public ICommand AddBullCommand => _addBullCommand ?? (_addBullCommand = new MvxAsyncCommand(OnAddBullCommand));

        #endregion

        #region Properties

        /// <summary>
        /// Pulsed false then true around each change to Bulls, so the view gets a false-to-true
        /// transition after the collection changes.
        /// </summary>
        private bool _needToRefreshAnimalItems;
        public bool NeedToRefreshAnimalItems
        {
            get => _needToRefreshAnimalItems;
            set => SetProperty(ref _needToRefreshAnimalItems, value);
        }

        private bool _isFinishingEntity;
        public bool IsFinishingEntity
        {
            get => _isFinishingEntity;
            set => SetProperty(ref _isFinishingEntity, value);
        }

        private bool _isVisibleBulls;
        public bool IsVisibleBulls
        {
            get => _isVisibleBulls;
            set => SetProperty(ref _isVisibleBulls, value);
        }

        private bool _canEditGroupName;
        public bool CanEditGroupName
        {
            get => _canEditGroupName;
            set => SetProperty(ref _canEditGroupName, value);
        }

        private bool _canEditGroupNumber;
        public bool CanEditGroupNumber
        {
            get => _canEditGroupNumber;
            set => SetProperty(ref _canEditGroupNumber, value);
        }

        private bool _canEditBranch;
        public bool CanEditBranch
        {
            get => _canEditBranch;
            set => SetProperty(ref _canEditBranch, value);
        }

        private bool _canEditHeatIndex;
        public bool CanEditHeatIndex
        {
            get => _canEditHeatIndex;
            set => SetProperty(ref _canEditHeatIndex, value);
        }

        /// <summary>
        /// Kept as text for the entry field and parsed with int.TryParse on save; text that does
        /// not parse leaves HeatIndexThreshold unset on the breeding model.
        /// </summary>
        private string _stringHeatIndexThreshold;
        public string StringHeatIndexThreshold
        {
            get => _stringHeatIndexThreshold;
            set
            {
                SetProperty(ref _stringHeatIndexThreshold, value);
                // Clearing the error first means a stale server message disappears as soon as the
                // user edits; ValidSaveCommand then recomputes IsSaveCommandEnabeld.
                ClearError();
                ValidSaveCommand();
            }
        }

        private List<SelectItemModel<KeyValueModel<string, string>>> _branchItemsSource;
        public List<SelectItemModel<KeyValueModel<string, string>>> BranchItemsSource
        {
            get => _branchItemsSource;
            set => SetProperty(ref _branchItemsSource, value);
        }

        /// <summary>
        /// The first entry of BranchItemsSource is a caption-only placeholder with a null Model, so
        /// choosing it makes ValidSaveCommand disable saving.
        /// </summary>
        private SelectItemModel<KeyValueModel<string, string>> _branchSelectedItem;
        public SelectItemModel<KeyValueModel<string, string>> BranchSelectedItem
        {
            get => _branchSelectedItem;
            set
            {
                SetProperty(ref _branchSelectedItem, value);
                ClearError();
                ValidSaveCommand();
            }
        }

        private string _groupNumber;
        public string GroupNumber
        {
            get => _groupNumber;
            set
            {
                SetProperty(ref _groupNumber, value);
                ClearError();
                ValidSaveCommand();
            }
        }

        private string _groupName;
        public string GroupName
        {
            get => _groupName;
            set
            {
                SetProperty(ref _groupName, value);
                ClearError();
                ValidSaveCommand();
            }
        }

        private ObservableCollection<AddBullWrapper> _bulls;
        public ObservableCollection<AddBullWrapper> Bulls
        {
            get => _bulls;
            set
            {
                SetProperty(ref _bulls, value);
                ClearError();
                ValidSaveCommand();
            }
        }
        #endregion

        #region IViewModelWithDialog implementation

        private IDialogViewModel _currentDialogViewModel;

        public IDialogViewModel CurrentDialogViewModel
        {

            get => _currentDialogViewModel;
            // Every bull row's action menu is closed before the new dialog is set.
            set
            {
                CloseAllPopups();
                SetProperty(ref _currentDialogViewModel, value);
            }
        }

        #endregion

        #region Navigation Params

        /// <summary>
        /// Group id from the navigation arguments; used as the Id of the edit model and to test
        /// whether a chosen sire already belongs to this group.
        /// </summary>
        public int EntityId { get; private set; }
        /// <summary>
        /// Picks the title and the analytic event names; values other than Group and Male set no
        /// title and track nothing.
        /// </summary>
        public EntityTypes EntityType { get; private set; }

        #endregion

        #region BaseViewModel impplementation

        /// <summary>
        /// sendAnalytic is false when closing after a successful save, so the cancel event is
        /// tracked only when the user backs out.
        /// </summary>
        protected override Task OnCloseCommand(bool sendAnalytic)
        {
            if (sendAnalytic)
            {
                if (EntityType == EntityTypes.Group)
                {
                    AppServices.AnalyticBizModelProvider.TrackEvent("edit_group", "cancel", IsFinishingEntity);
                }
                else if (EntityType == EntityTypes.Male)
                {
                    AppServices.AnalyticBizModelProvider.TrackEvent("add_bull", "cancel", IsFinishingEntity);
                }
            }
            AppServices.ApplicationProvider.HideKeyBoard();
            return AppServices.NavigationService.CloseViewModel((BaseViewModel<AddEntityModelArgs>) this);
        }

        /// <summary>
        /// Finishing groups need name, number and a real branch; breeding groups also need heat
        /// index text. These are emptiness checks only, so non-numeric text still enables the
        /// button.
        /// </summary>
        protected override void ValidSaveCommand()
        {
            CloseAllPopups();
            if (IsFinishingEntity)
            {

                IsSaveCommandEnabeld = !String.IsNullOrEmpty(GroupName) &&
                                       !String.IsNullOrEmpty(GroupNumber) &&
                                       BranchSelectedItem?.Model != null;
            }
            else
            {
                IsSaveCommandEnabeld = !String.IsNullOrEmpty(GroupName) &&
                                       !String.IsNullOrEmpty(GroupNumber) &&
                                       !String.IsNullOrEmpty(StringHeatIndexThreshold) &&
                                       BranchSelectedItem?.Model != null;
            }
        }

        /// <summary>
        /// Builds a finishing or breeding edit model from the bound fields, sends it, and on
        /// success tracks bull assignment changes, notifies listeners and closes.
        /// </summary>
        protected override async Task OnSaveCommand()
        {
            try
            {
                IsLoading = true;

                var addedBull = false;
                var removedBull = false;

                IWebResult result;

                if (IsFinishingEntity)
                {
                    var modelFinishing = new GroupEditFinishModel { Id = EntityId, GroupName = GroupName };

                    // A number that fails to parse leaves GroupNumber at the model's default.
                    if (int.TryParse(GroupNumber, out var groupNumber))
                    {
                        modelFinishing.GroupNumber = groupNumber;
                    }

                    // The branch name is only sent when the loaded metadata is the finishing kind.
                    if (BranchSelectedItem?.Model != null && _metaData is GroupsDetailsFinishingModel)
                    {
                        modelFinishing.BranchName = BranchSelectedItem.Model.Key;
                    }

                    result = await AppServices.DataService.EditGroupFinishing(modelFinishing);
                }
                else
                {
                    var model = new GroupEditBreedingModel()
                    {
                        Id = EntityId,
                        GroupName = GroupName
                    };

                    if (int.TryParse(GroupNumber, out var groupNumber))
                    {
                        model.GroupNumber = groupNumber;
                    }

                    if (int.TryParse(StringHeatIndexThreshold, out var heatIndexThreshold))
                    {
                        model.HeatIndexThreshold = heatIndexThreshold;
                    }

                    if (BranchSelectedItem?.Model != null)
                    {
                        model.BranchName = BranchSelectedItem.Model.Key;
                    }

                    // Only rows with a selected sire count; empty rows added by AddBullCommand are
                    // skipped.
                    var bullIds = Bulls?.Where(w => w?.Bull != null)?.Select(bw => bw.Bull.Id);

                    var currenBullIds = _groupDetails.AssignedBulls.Where(b => b != null)?.Select(bw => bw.Id);

                    // Example: the group had bulls 1 and 2 and the rows now hold 2 and 3, so 3
                    // makes addedBull true and 1 makes removedBull true.
                    addedBull = bullIds.Except(currenBullIds).Any();
                    removedBull = currenBullIds.Except(bullIds).Any();

                    model.BullIds = bullIds?.ToList();

                    result = await AppServices.DataService.EditGroupBreeding(model);
                }

                // A null result skips both error display and closing; only the finally block runs.
                if (result != null)
                {
                    if (result.HasError)
                    {
                        // The error text is JSON whose "result" member is read as an
                        // ErrorModelResult and shown; returning keeps the screen open for another
                        // try.
                        var errorResult =
                            JsonHelper.DeSerializerResponse<ErrorModelResult>(result.ErrorMessage, "result");
                        SetErrorMessage(errorResult);
                        return;
                    }

                    if (addedBull)
                    {
                        AppServices.AnalyticBizModelProvider.TrackEvent("group_wizard", "edit_group_click", "assign_bull_to_group", IsFinishingEntity);
                    }

                    if (removedBull)
                    {
                        AppServices.AnalyticBizModelProvider.TrackEvent("group_wizard", "edit_group_click", "remove_bull_from_group", IsFinishingEntity);
                    }

                    await OnSuccessSave();
                }
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                // The save analytic is tracked on every exit from this method, including server
                // errors and exceptions.
                IsLoading = false;
                if (EntityType == EntityTypes.Group)
                {
                    AppServices.AnalyticBizModelProvider.TrackEvent("edit_group", "save", IsFinishingEntity);
                }
                else if (EntityType == EntityTypes.Male)
                {
                    AppServices.AnalyticBizModelProvider.TrackEvent("add_bull", "save", IsFinishingEntity);
                }
            }
        }

        /// <summary>
        /// Reads the navigation arguments, loads metadata and details, then fills fields, edit
        /// permissions and bull rows.
        /// </summary>
        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;
                EntityId = NavigationParameter.EntityId;
                EntityType = NavigationParameter.EntityTypes;

                if (EntityType == EntityTypes.Group)
                {
                    Title = TextSource["EventActionView_EditGroup"];
                }
                else if (EntityType == EntityTypes.Male)
                {
                    Title = TextSource["EventActionView_AddBull"];
                }

                IsFinishingEntity = NavigationParameter.IsFinishingEnity;
                // The bulls section is shown only for breeding groups when the logged-in farm is
                // in beef mode.
                IsVisibleBulls = !IsFinishingEntity && AppServices.LoginService.LoginData.FarmMode == FarmMode.Beef;
                // Bulls is created before loading so CloseAllPopups and the later foreach have a
                // collection even if loading fails.
                Bulls = new ObservableCollection<AddBullWrapper>();

                var resMetadata = default(IWebResult);
                var resGroupDetails = default(IWebResult);

                // The metadata and details requests run in parallel; each task writes only its own
                // result variable and field.
                var tasks = new List<Task>(2);

                if (IsFinishingEntity)
                {
                    tasks.Add(Task.Run(async () =>
                    {
                        var waitRes = await AppServices.DataService.GetGroupFinishingMetaData();
                        _metaData = waitRes.Data.GroupMetadata;
                        resMetadata = waitRes;
                    }));

                    tasks.Add(Task.Run(async () =>
                    {
                        var waitRes = await AppServices.DataService.GetGroupDetailsFinishing(EntityId);
                        _groupDetails = waitRes.Data;
                        resGroupDetails = waitRes;
                    }));
                }
                else
                {
                    tasks.Add(Task.Run(async () =>
                    {
                        var waitRes = await AppServices.DataService.GetGroupBreedingMetaData();
                        _metaData = waitRes.Data.GroupMetadata;
                        resMetadata = waitRes;
                    }));

                    tasks.Add(Task.Run(async () =>
                   {
                       var waitRes = await AppServices.DataService.GetGroupDetailsBreeding(EntityId, false);
                       _groupDetails = waitRes.Data;
                       resGroupDetails = waitRes;
                   }));
                }

                // If either request throws, WhenAll rethrows and the catch block logs it, leaving
                // the form unfilled.
                await Task.WhenAll(tasks);

                // Both responses must carry data; otherwise a generic server error is shown and
                // the fields stay empty.
                if (resMetadata.SucessWithData && resGroupDetails.SucessWithData)
                {
                    GroupName = _groupDetails.GroupName;
                    GroupNumber = _groupDetails.GroupNumber.ToString();

                    // Must run after both loads, because InitCollections casts _groupDetails to
                    // the card type matching _metaData.
                    InitCollections();

                    // Only breeding cards carry a heat index threshold; finishing groups leave the
                    // text null.
                    if (_groupDetails is GroupCardBreedingModel groupDetailsBreeding)
                    {
                        StringHeatIndexThreshold = groupDetailsBreeding.HeatIndexThreshold.ToString();
                    }

                    // Default groups, and screens opened for adding a bull, keep all edit flags
                    // false.
                    if (!_groupDetails.IsDefaultGroup && EntityType == EntityTypes.Group)
                    {
                        if (IsFinishingEntity)
                        {
                            CanEditGroupName = true;
                            CanEditGroupNumber = true;
                            CanEditBranch = true;
                        }
                        else
                        {
                            // For breeding groups, name and number editing come from third-party
                            // parameters; without them both flags stay false.
                            if (AppServices.LoginService.LoginData?.ThirdPartyParameters != null)
                            {
                                CanEditGroupName = AppServices.LoginService.LoginData.ThirdPartyParameters
                                    .EditGroupName;
                                CanEditGroupNumber = AppServices.LoginService.LoginData.ThirdPartyParameters
                                    .EditGroupNumber;
                            }

                            CanEditBranch = true;
                            CanEditHeatIndex = true;
                        }
                    }

                    // The rows are added between the false and true pulses so the view refreshes
                    // once after all of them are in.
                    NeedToRefreshAnimalItems = false;

                    foreach (var bull in _groupDetails.AssignedBulls)
                    {
                        Bulls.Add(GetBullWrapper(bull));
                    }

                    NeedToRefreshAnimalItems = true;
                }
                else
                {
                    ErrorHelper.ShowInternalServerError();
                }
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                // Runs even after a failed load so the save button reflects whatever fields were
                // filled.
                ValidSaveCommand();
                IsLoading = false;
            }
        }

        /// <summary>
        /// Rebinds to sire list changes and picks up a sire chosen on a sire screen.
        /// </summary>
        public override void OnNavigateTo()
        {
            base.OnNavigateTo();
            CloseAllPopups();

            // Removing before adding keeps one subscription when this screen is shown again after
            // returning from another.
            AppServices.CacheService.SireListChanged -= CacheService_SireListChanged;
            AppServices.CacheService.SireListChanged += CacheService_SireListChanged;

            // A sire left in the cache by the new-sire or manage-sire screen.
            var tempSire = AppServices.CacheService.GetTempObject as SireModel;

            if (tempSire != null && _currentWrapper != null && _currentWrapper.Bull == null)
            {
                // Suggestions are rebuilt first, then the continuation assigns the sire to the
                // waiting row and clears the cache entry so it is used once.
                SetBullsSuggestions().ContinueWith(t =>
                {
                    _currentWrapper.Bull = tempSire;
                    AppServices.CacheService.GetTempObject = null;
                });
            }
        }

        /// <summary>
        /// Clears the dialog and any leftover temp object so a stale sire is not applied on a later
        /// return.
        /// </summary>
        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();

            CurrentDialogViewModel = null;

            AppServices.CacheService.GetTempObject = null;
        }

        /// <summary>
        /// Detaches the cache handler and drops branch and metadata references when the screen is
        /// destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            AppServices.CacheService.SireListChanged -= CacheService_SireListChanged;

            _branchItemsSource = null;
            _branchSelectedItem = null;
            _metaData = null;
        }
        #endregion

        #region Methods

        /// <summary>
        /// A null Bulls is treated as an empty collection, so this can run before Initialize
        /// creates it.
        /// </summary>
        public void CloseAllPopups()
        {
            foreach (var bull in Bulls ?? new ObservableCollection<AddBullWrapper>())
            {
                bull.MoreActionListVisible = false;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Publishes a RefreshMessage for other screens, then closes with sendAnalytic false so no
        /// cancel event is tracked.
        /// </summary>
        private async Task OnSuccessSave()
        {
            AppServices.NotifyUserProvider.ShowDone();
            AppServices.MvxMessenger.Publish(new RefreshMessage(this, true));
            await OnCloseCommand(false);
        }

        /// <summary>
        /// Refreshes suggestions without awaiting, since the cache event handler returns void.
        /// </summary>
        private void CacheService_SireListChanged()
        {
            SetBullsSuggestions().SafeFireAndForget();
        }

        /// <summary>
        /// Every row receives the same suggestion list, built from sires not yet chosen in any row.
        /// </summary>
        private async Task SetBullsSuggestions()
        {
            var suggesitons = await GetBullsSuggestions();

            foreach (var bull in Bulls)
            {
                bull.SireInfoSearch.SuggestionsList =
                    SearchHelper.GetSearchSuggestions(suggesitons, s => s.DisplayInfo);
            }
        }

        /// <summary>
        /// Fetches all sires and drops any already selected in a row, matched by Id; a null
        /// response gives an empty list.
        /// </summary>
        private async Task<IEnumerable<SireModel>> GetBullsSuggestions()
        {
            var resultSires = (await AppServices.DataService.GetAllSireLists())?.Data?.Result ??
                              new List<SireModel>();

            // Example: sires with ids 1, 2 and 3 while one row holds sire 2 leave 1 and 3 as
            // suggestions.
            var resultExceptSires = resultSires.Where(s => Bulls.FirstOrDefault(bw => bw?.Bull?.Id == s?.Id) != null);

            return resultSires.Except(resultExceptSires);
        }

        private void SetHeatIndexThreshold()
        {
            if (_metaData != null)
            {
                if (_metaData is GroupsDetailsBreedingModel detailsBreeding)
                {
                    StringHeatIndexThreshold = detailsBreeding.HealthIndexDefaultThreshold.ToString();
                }
            }
        }

        /// <summary>
        /// Adds an empty bull row; nothing is added while any row still lacks a sire, so at most
        /// one empty row exists.
        /// </summary>
        private async Task OnAddBullCommand()
        {
            if (Bulls == null || Bulls.Any(w => w.Bull == null))
            {
                return;
            }

            NeedToRefreshAnimalItems = false;
            Bulls.Add(GetBullWrapper(null));
            // Adding to the collection does not run the Bulls setter, so the change is raised here
            // explicitly.
            await RaisePropertyChanged(nameof(Bulls));
            NeedToRefreshAnimalItems = true;
        }

        /// <summary>
        /// Passes this view model's handlers to the row so its menu, removal, sire and autocomplete
        /// actions run here.
        /// </summary>
        private AddBullWrapper GetBullWrapper(SireModel sire)
        {
            var model = new AddBullWrapper(sire, TextSource, OpenCloseMenu,
                RemoveBull, AddSire, ManageSire, InitAutoComplete, CheckBullAssignOtherGroup);

            return model;
        }

        /// <summary>
        /// Resets the row's autocomplete, refills it with current suggestions, and preselects the
        /// given sire by Id when one is passed.
        /// </summary>
        private async void InitAutoComplete(AutoCompleteSearchModel<SireModel> autoComplete, SireModel sire)
        {
            autoComplete.Reset();

            var suggesitons = await GetBullsSuggestions();

            autoComplete.SuggestionsList = SearchHelper.GetSearchSuggestions(suggesitons, s => s.DisplayInfo);
            if (sire != null)
            {
                autoComplete.SelectModel(s => s.Id == sire.Id);
            }
        }

        /// <summary>
        /// Hides the keyboard, then asks for confirmation when the chosen sire already belongs to
        /// other groups but not this one.
        /// </summary>
        private void CheckBullAssignOtherGroup(AddBullWrapper wrapper, SireModel selectedBull)
        {
            AppServices.ApplicationProvider.HideKeyBoard();

            if (selectedBull.AssignedGroups.IsNotNullOrEmpty() && !selectedBull.AssignedGroups.Contains(EntityId))
            {
                // The first callback is null, so confirming keeps the choice; the second callback
                // clears the row's sire.
                CurrentDialogViewModel = new YesNoDialogViewModel(null, () =>
                    {
                        wrapper.Bull = null;
                        return Task.CompletedTask;
                    })
                    {
                        DialogTitle = TextSource["EventActionView_AddBull"],
                        DialogText = TextSource["AddBullTextDialog_Message"],
                        DialogSecondText = TextSource["AddBullSecondTextDialog_Message"],
                        YesButtonColor = "#1999D6",
                        NoButtonColor = "#2978A0",
                        DialogTextColor = "#1999D6"
                    };
            }
        }

        /// <summary>
        /// Remembers the row so the sire selected on the manage screen can be written into it on
        /// return.
        /// </summary>
        private async void ManageSire(AddBullWrapper bullWrapper)
        {
            AppServices.ApplicationProvider.HideKeyBoard();

            _currentWrapper = bullWrapper;

            await AppServices.NavigationService.NavigateToView<ManageSireListViewModel>();
        }

        /// <summary>
        /// Remembers the row so the sire created on the new-sire screen can be written into it on
        /// return.
        /// </summary>
        private async void AddSire(AddBullWrapper bullWrapper)
        {
            AppServices.ApplicationProvider.HideKeyBoard();

            _currentWrapper = bullWrapper;

            await AppServices.NavigationService.NavigateToView<NewSireViewModel>();
        }

        /// <summary>
        /// A row holding a sire is removed only after confirmation; an empty row is removed at
        /// once.
        /// </summary>
        private void RemoveBull(AddBullWrapper bullWrapper)
        {
            if (bullWrapper.Bull != null)
            {
                CurrentDialogViewModel = new YesNoDialogViewModel(() =>
                    {
                        RemoveAndRefreshBull(bullWrapper);
                        return Task.CompletedTask;
                    }, null)
                    {
                        DialogTitle = TextSource["RemovingBullDialog_Title"],
                        DialogText = TextSource["RemovingBullTextDialog_Message"],
                        DialogSecondText = TextSource["RemovingBullSecondTextDialog_Message"],
                        YesButtonColor = "#1999D6",
                        NoButtonColor = "#2978A0",
                        DialogTextColor = "#1999D6"
                    };

            }
            else
            {
                RemoveAndRefreshBull(bullWrapper);
            }
        }

        /// <summary>
        /// Removal sits between the false and true pulses so the view refreshes the list.
        /// </summary>
        private void RemoveAndRefreshBull(AddBullWrapper bullWrapper)
        {
            NeedToRefreshAnimalItems = false;
            Bulls.Remove(bullWrapper);
            NeedToRefreshAnimalItems = true;
        }

        /// <summary>
        /// The new state is read before CloseAllPopups resets every row; an open menu therefore
        /// ends closed, and a closed one ends open with all others closed.
        /// </summary>
        private void OpenCloseMenu(AddBullWrapper bullWrapper)
        {
            var isVisible = !bullWrapper.MoreActionListVisible;

            CloseAllPopups();

            bullWrapper.MoreActionListVisible = isVisible;
        }

        /// <summary>
        /// Builds the branch picker from the metadata and selects the group's current branch.
        /// </summary>
        private void InitCollections()
        {
            var branchSource = new List<KeyValueModel<string, string>>();

            // If no branch matches, including when branchKey stays empty, the placeholder's null
            // Model never equals the key and BranchSelectedItem ends null.
            var branchKey = "";

            if (_metaData != null)
            {
                switch (_metaData)
                {
                    case GroupsDetailsBreedingModel model:
                    {
                        // Breeding branches are enum values; the key is the value's name and the
                        // caption is looked up as Enum_Branch_ followed by that name.
                        branchKey = ((GroupCardBreedingModel) _groupDetails).BranchName;

                        foreach (var branch in model.Branches)
                        {
                            branchSource.Add(new KeyValueModel<string, string>
                            {
                                Key = branch.ToString(),
                                Value = TextSource[
                                    $"Enum_{typeof(Models.Enums.Branch).Name}_{branch}"]
                            });
                        }

                        break;
                    }
                    case GroupsDetailsFinishingModel fModel:
                    {
                        // Finishing cards store the branch as an object whose Value is the key.
                        branchKey = ((GroupCardFinsihginModel) _groupDetails).BranchName.Value;

                        foreach (var branch in fModel.Branches)
                        {
                            branchSource.Add(
                                new KeyValueModel<string, string>
                                {
                                    Key = branch.Value,
                                    Value = ReportHelper.GetLocalizationName(branch)
                                });
                        }

                        break;
                    }
                    default:
                        // Unknown metadata types return without setting BranchItemsSource or
                        // BranchSelectedItem.
                        return;
                }
            }

            // With null metadata this yields only the placeholder, and nothing is selected.
            BranchItemsSource =
                SearchHelper.GetSelectItemsSource(branchSource, s => s.Value);

            // Caption-only placeholder with no Model, inserted at the top of the list.
            BranchItemsSource.Insert(0,
                new SelectItemModel<KeyValueModel<string, string>>
                {
                    Caption = TextSource["EventActionView_SelectBranch"]
                });

            BranchSelectedItem =
                BranchItemsSource.FirstOrDefault(b => b.Model?.Key == branchKey);
        }

        #endregion
    }
}
