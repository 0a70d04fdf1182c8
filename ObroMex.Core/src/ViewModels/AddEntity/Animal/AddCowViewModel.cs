/*
 * Runs a two-stage wizard that adds one animal: a breeding female, a finishing female, a breeding
 * male or young bull, or a finishing male. Initialize reads the kind from the navigation
 * parameter, loads the matching metadata, and builds the group list and two tag autocomplete
 * models from it. Every Stage1 field setter clears errors and reruns ValidNextButton. CalvingDate
 * changes and entering Stage2 rerun ValidSaveCommand. OnSaveCommand builds one of four request
 * models and sends it to the matching DataService call, and FocuseSelectedIndex moves the wizard
 * to the stage for the first error's key. NFC reads fill the RENREVEL tag text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.ViewModels.NFC;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums.Error;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.AddEntity.Animal
{
    public class AddCowViewModel : BaseAddEntityViewModel
    {
        /// <summary>
        /// Holds the metadata loaded in Initialize. It stays null until the load succeeds and is
        /// null again after OnDestroy. ValidNextButton treats null as "keep Next disabled".
        /// </summary>
        private AnimalsMetadata _metaData;

        private NfcViewModel _nfcViewModel;

        private DeleteDialogViewModel _messageDialogViewModel;

        private bool _isNextButtonEnabled;

        /// <summary>
        /// Backing field for SaveButtonColor. It is written only through the IsNextButtonEnabled
        /// setter.
        /// </summary>
        private string _saveSaveButtonColor;

        private bool _isFemale;

        /// <summary>
        /// Set once in Initialize. Only a female that is not a finishing animal counts as
        /// breeding-branch.
        /// </summary>
        private bool _isBreedingBranchFemale;
        private bool _isMale;
        private bool _isBullCalf;
        private bool _isFinishingAnimal;

        /// <summary>
        /// Both autocomplete models are rebuilt in InitCollections. GetTag turns them into TagModel
        /// values at save time.
        /// </summary>
        private AutoCompleteSearchModel<TagModel> _renrevelTagAutoCompleteSearchModel;
        private AutoCompleteSearchModel<TagModel> _eidAutoCompleteSearchModel;

        private bool _addRenrevelTagIsVisible;



        public NfcViewModel NfcViewModel
        {
            get => _nfcViewModel;
            set => SetProperty(ref _nfcViewModel, value);
        }

        public DeleteDialogViewModel MessageDialogViewModel
        {
            get => _messageDialogViewModel;
            set => SetProperty(ref _messageDialogViewModel, value);
        }

        public bool IsNextButtonEnabled
        {
            get => _isNextButtonEnabled;
            set
            {
                SetProperty(ref _isNextButtonEnabled, value);
                // This runs on every set, even when SetProperty finds no change. True gives white,
                // and false clears the color to null.
                SaveButtonColor = value ? "#FFFFFF" : null;
            }
        }

        public string SaveButtonColor
        {
            get => _saveSaveButtonColor;
            set => SetProperty(ref _saveSaveButtonColor, value);
        }

        public bool IsFemale
        {
            get => _isFemale;
            set { SetProperty(ref _isFemale, value); }
        }

        public bool IsBreedingBranchFemale
        {
            get => _isBreedingBranchFemale;
            set => SetProperty(ref _isBreedingBranchFemale, value);
        }

        public bool IsMale
        {
            get => _isMale;
            set { SetProperty(ref _isMale, value); }
        }

        public bool IsBullCalf
        {
            get => _isBullCalf;
            set { SetProperty(ref _isBullCalf, value); }
        }

        public bool IsFinishingAnimal
        {
            get => _isFinishingAnimal;
            set { SetProperty(ref _isFinishingAnimal, value); }
        }

        public AutoCompleteSearchModel<TagModel> RenrevelTagAutoCompleteSearchModel
        {
            get => _renrevelTagAutoCompleteSearchModel;
            set => SetProperty(ref _renrevelTagAutoCompleteSearchModel, value);
        }

        public AutoCompleteSearchModel<TagModel> EidAutoCompleteSearchModel
        {
            get => _eidAutoCompleteSearchModel;
            set => SetProperty(ref _eidAutoCompleteSearchModel, value);
        }

        public bool AddRenrevelTagIsVisible
        {
            get => _addRenrevelTagIsVisible;
            set => SetProperty(ref _addRenrevelTagIsVisible, value);
        }

        /// <summary>
        /// Fixed to the date at construction. It is not refreshed if the wizard stays open past
        /// midnight.
        /// </summary>
        private DateTime _birthDateMaxDate = DateTime.Today;

        /// <summary>
        /// Starts at the current time. For finishing animals, ValidNextButton's "BirthDate or
        /// EntryDate" check is therefore already met unless the user clears the entry date.
        /// </summary>
        private DateTime? _entryDate = DateTime.Now;

        public AddCowViewModel()
        {
            // Wires NFC reads to OnTagRead. This object owns the NfcViewModel and disposes it in
            // ViewDestroy.
            NfcViewModel = new NfcViewModel(OnTagRead);
        }

        public override async Task Initialize()
        {
            try
            {
                AppServices.ApplicationProvider.HideKeyBoard();

                // YoungStock uses the male title but sets IsBullCalf, not IsMale. IsFemale stays
                // false, so it takes the male branches for metadata, validation and save.
                switch (NavigationParameter.EntityTypes)
                {
                    case EntityTypes.Male:
                        Title = TextSource["AddMale"];
                        IsMale = true;
                        break;
                    case EntityTypes.YoungStock:
                        Title = TextSource["AddMale"];
                        IsBullCalf = true;
                        break;
                    case EntityTypes.Cow:
                        Title = TextSource["AddFemale"];
                        IsFemale = true;
                        break;
                    default:
                        // An unknown type sets no flag. With IsFemale false, the male metadata and
                        // save paths are used.
                        AppServices.LogService.LogInfoAndBreak($"Missing EntityTypes {NavigationParameter.EntityTypes}");
                        break;
                }

                IsFinishingAnimal = NavigationParameter.IsFinishingEnity;
                // Example: a finishing cow gives IsFinishingAnimal true, so IsBreedingBranchFemale
                // is false even though IsFemale is true.
                IsBreedingBranchFemale = !IsFinishingAnimal && IsFemale;
                // The RENREVEL tag field is hidden only for a breeding-branch male or young bull on a
                // farm whose plan is not RFidAndRENREVEL. Females and finishing animals always see it.
                AddRenrevelTagIsVisible = AppServices.LoginService.FarmModePlan == FarmMode.RFidAndRENREVEL
                                     || !IsMale || IsFinishingAnimal;

                // Sets the back and next icon names for the current SelectedStage before loading
                // starts.
                ChangeImgs();
                IsLoading = true;

                // Picks one of four metadata calls from the two flags: female or not, finishing or
                // not.
                if (IsFemale)
                {
                    if (!IsFinishingAnimal)
                    {
                        _metaData = (await AppServices.DataService.GetCowMetaData()).Data;
                    }
                    else
                    {
                        _metaData = (await AppServices.DataService.GetFinishingCowMetaData()).Data;
                    }
                }
                else
                {
                    if (!IsFinishingAnimal)
                    {
                        _metaData = (await AppServices.DataService.GetMalesMetaData()).Data;
                    }
                    else
                    {
                        var ret = await AppServices.DataService.GetFinishingMalesMetaData();
                        _metaData = ret.Data;
                    }
                }

                // If the service returned no Data, _metaData is null and this call throws. The
                // catch logs the exception, and the finally then disables Next because _metaData
                // is null.
                InitCollections();
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                // Runs in finally so the Next state is set and the loading flag is cleared even
                // when loading or InitCollections fails.
                ValidNextButton();
                IsLoading = false;
            }
        }

        /// <summary>
        /// Clears the backing fields directly, bypassing the setters, so no property notifications
        /// or validation run during teardown.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            _groupItemsSource = null;
            _groupSelectedItem = null;
            _metaData = null;
        }

        /// <summary>
        /// Builds the group picker from metadata and resets both tag models. It must run after
        /// _metaData is set.
        /// </summary>
        private void InitCollections()
        {
            GroupItemsSource = _metaData.GroupList.GetSelectItemsSource(g => g.Name);
            // The placeholder at index 0 has no Model. While it is selected,
            // GroupSelectedItem?.Model is null, so every branch of ValidNextButton keeps Next
            // disabled.
            GroupItemsSource.Insert(0,
                new SelectItemModel<LightGroupModel>
                { Caption = TextSource["EventActionView_SelectDestination"] });

            // Going through the setter here also clears errors and reruns ValidNextButton.
            GroupSelectedItem = GroupItemsSource.FirstOrDefault();

            // Fresh models replace any earlier ones, so the handler added in
            // InitTagAutoCompleteSearchModel is attached only once per model.
            RenrevelTagAutoCompleteSearchModel = new AutoCompleteSearchModel<TagModel>();
            InitTagAutoCompleteSearchModel(RenrevelTagAutoCompleteSearchModel, _metaData.RenrevelTagList);

            EidAutoCompleteSearchModel = new AutoCompleteSearchModel<TagModel>();
            InitTagAutoCompleteSearchModel(EidAutoCompleteSearchModel, _metaData.RfidTagList);
        }

        private void InitTagAutoCompleteSearchModel(AutoCompleteSearchModel<TagModel> autoCompleteSearchModel,
            List<TagModel> tags)
        {
            // A missing tag list becomes an empty one, so the suggestions list is empty rather
            // than null.
            if (tags == null)
            {
                tags = new List<TagModel>();
            }

            autoCompleteSearchModel.SelectedItem = null;
            autoCompleteSearchModel.Text = null;
            autoCompleteSearchModel.SuggestionsList = tags.GetSearchSuggestions(s => s.TagNumber);
            // Hides the keyboard when a suggestion is chosen. Clearing the selection (a null item)
            // does nothing.
            autoCompleteSearchModel.SelectedItemChanged += item =>
            {
                if (item != null)
                {
                    AppServices.ApplicationProvider.HideKeyBoard();
                }
            };
        }

        /// <summary>
        /// Sends the animal to the DataService call that matches the same two flags used in
        /// Initialize. A failed result keeps the wizard open with its error messages, and success
        /// closes it.
        /// </summary>
        protected override async Task OnSaveCommand()
        {
            try
            {
                IsLoading = true;
                WebResult<ErrorModelResult> ret;

                // Breeding females also send calving date and lactation number. Finishing animals
                // send HerdEntryDateTime instead. Breeding males send neither. When the
                // placeholder group is selected, Group is sent as null.
                if (IsFemale)
                {
                    if (!IsFinishingAnimal)
                    {
                        // A null LactationNumber is sent as 0.
                        var cow = new NewFemaleModel
                        {
                            AnimalName = CowNumber,
                            Group = GroupSelectedItem?.Model,
                            BirthDate = BirthDate,
                            CalvingDate = CalvingDate,
                            LactationNumber = LactationNumber.GetValueOrDefault(0),
                            RenrevelTag = GetTag(RenrevelTagAutoCompleteSearchModel, TagType.Renrevel),
                            RfidTag = GetTag(EidAutoCompleteSearchModel, TagType.RfId),
                            ORN = RegistrationNumber
                        };

                        ret = await AppServices.DataService.AddFemale(cow);
                    }
                    else
                    {
                        var cow = new NewFinishingFemaleModel
                        {
                            AnimalName = CowNumber,
                            Group = GroupSelectedItem?.Model,
                            BirthDate = BirthDate,
                            RenrevelTag = GetTag(RenrevelTagAutoCompleteSearchModel, TagType.Renrevel),
                            RfidTag = GetTag(EidAutoCompleteSearchModel, TagType.RfId),
                            ORN = RegistrationNumber,
                            HerdEntryDateTime = EntryDate,
                        };

                        ret = await AppServices.DataService.AddFinishingFemale(cow);
                    }
                }
                else
                {
                    if (!IsFinishingAnimal)
                    {
                        var cow = new NewMaleModel
                        {
                            AnimalName = CowNumber,
                            Group = GroupSelectedItem?.Model,
                            BirthDate = BirthDate,
                            RenrevelTag = GetTag(RenrevelTagAutoCompleteSearchModel, TagType.Renrevel),
                            RfidTag = GetTag(EidAutoCompleteSearchModel, TagType.RfId),
                            ORN = RegistrationNumber,
                        };

                        ret = await AppServices.DataService.AddMale(cow);
                    }
                    else
                    {
                        var cow = new NewFinishingMaleModel
                        {
                            AnimalName = CowNumber,
                            Group = GroupSelectedItem?.Model,
                            BirthDate = BirthDate,
                            RenrevelTag = GetTag(RenrevelTagAutoCompleteSearchModel, TagType.Renrevel),
                            RfidTag = GetTag(EidAutoCompleteSearchModel, TagType.RfId),
                            ORN = RegistrationNumber,
                            HerdEntryDateTime = EntryDate
                        };

                        ret = await AppServices.DataService.AddFinishingMale(cow);
                    }
                }

                // On error the messages are set and the view stays open. The finally still tracks
                // analytics and clears IsLoading.
                if (ret.HasError)
                {
                    SetErrorMessage(ret.Data);
                    return;
                }

                // Only reached on success: the done notice is shown, then the view model is
                // closed.
                AppServices.NotifyUserProvider.ShowDone();
                AppServices.ApplicationProvider.HideKeyBoard();
                await AppServices.NavigationService.CloseViewModel(this);
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                // This sits in finally, so the save event is tracked on success, on a returned
                // error and on an exception.
                AppServices.AnalyticBizModelProvider.TrackEvent("add_animal", "save", "add_animal", IsFinishingAnimal);
                IsLoading = false;
            }
        }

        /// <summary>
        /// Returns null when there is no selected suggestion and the text is null or empty,
        /// including when the model itself is null. Otherwise the selected suggestion's TagNumber
        /// is used over the typed text. Example: text "12" with a selected suggestion whose
        /// TagNumber is "1234" gives "1234". A selection whose Model is null falls back to the
        /// text.
        /// </summary>
        private TagModel GetTag(AutoCompleteSearchModel<TagModel> autoCompleteSearchModel, TagType tagType)
        {
            if (autoCompleteSearchModel?.SelectedItem == null &&
                (autoCompleteSearchModel?.Text == null ||
                 string.IsNullOrEmpty(autoCompleteSearchModel.Text)))
            {
                return null;
            }

            return new TagModel
            {
                TagType = tagType,
                TagNumber = autoCompleteSearchModel.SelectedItem?.Model != null ? autoCompleteSearchModel.SelectedItem?.Model?.TagNumber : autoCompleteSearchModel.Text
            };
        }

        /// <summary>
        /// Save is disabled only when LactationNumber is nonzero and CalvingDate is empty. Example:
        /// lactation 2 with no calving date gives disabled. Lactation null or 0 gives enabled. A
        /// negative value also requires a calving date, because only exactly 0 skips the check.
        /// </summary>
        protected override void ValidSaveCommand()
        {
            IsSaveCommandEnabeld = true;

            if (LactationNumber.GetValueOrDefault(0) == 0)
            {
                IsSaveCommandEnabeld = true;
            }
            else
            {
                IsSaveCommandEnabeld = CalvingDate.HasValue;
            }
        }

        /// <summary>
        /// Gates the Stage1 Next button. It needs a non-blank animal number and a real group in
        /// every case, with date and lactation rules that depend on the animal kind.
        /// </summary>
        private void ValidNextButton()
        {
            if (_metaData == null)
            {
                IsNextButtonEnabled = false;
                return;
            }

            if (IsFemale) // Female
            {
                if (!IsFinishingAnimal)
                {
                    // LactationNumber must be set, but 0 is allowed here.
                    var showNext = LactationNumber.HasValue
                                   && !string.IsNullOrWhiteSpace(CowNumber)
                                   && GroupSelectedItem?.Model != null;

                    // && binds tighter than ||, so this reads as (showNext and lactation > 0) or
                    // (showNext and birth date set). Example: lactation 3 with no birth date gives
                    // enabled, and lactation 0 with no birth date gives disabled.
                    IsNextButtonEnabled =
                        showNext && LactationNumber.Value > 0 ||
                        showNext && BirthDate.HasValue;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(CowNumber) ||
                        GroupSelectedItem?.Model == null)
                    {
                        IsNextButtonEnabled = false;
                    }
                    else
                    {
                        // Finishing females need at least one of the two dates. Lactation is not
                        // checked.
                        IsNextButtonEnabled = BirthDate.HasValue || EntryDate.HasValue ;
                    }
                }
            }
            else   // Male
            {
                // Breeding males and young bulls must have a birth date.
                if (!IsFinishingAnimal)
                {
                    IsNextButtonEnabled =
                        !string.IsNullOrWhiteSpace(CowNumber)
                        && GroupSelectedItem?.Model != null
                        && BirthDate.HasValue;
                }
                else
                {
                    // Finishing males, like finishing females, accept either date.
                    IsNextButtonEnabled =
                        !string.IsNullOrWhiteSpace(CowNumber)
                        && GroupSelectedItem?.Model != null
                        && (BirthDate.HasValue || EntryDate.HasValue);
                }
            }
        }

        private WizardStage _selectedStage;

        private MvxCommand _nextCommand;

        private MvxCommand _enableEnterTagNumberCommand;

        private MvxCommand _disableEnterTagNumberCommand;

        private MvxCommand _enableEnterEidNumberCommand;

        private MvxCommand _disableEnterEidNumberCommand;

        private MvxCommand _enableEnterRegistrationNumberCommand;

        private MvxCommand _disableEnterRegistrationNumberCommand;

        /// <summary>
        /// These three flags track whether each optional tag or registration field is switched on.
        /// They are set only by the enable and disable commands below.
        /// </summary>
        private bool _canEnterTagNumber;

        private bool _canEnterEidNumber;

        private bool _canEnterRegistrationNumber;

        private DateTime? _birthDate;

        private DateTime? _calvingDate;

        /// <summary>
        /// True only while LactationNumber is above 0. The LactationNumber setter keeps it in sync.
        /// </summary>
        private bool _haveLactations;

        private string _backIcon;

        private string _nextIcon;

        private string _cowNumber;

        private List<SelectItemModel<LightGroupModel>> _groupItemsSource;

        private SelectItemModel<LightGroupModel> _groupSelectedItem;

        private int? _lactationNumber;

        private string _registrationNumber;

        /// <summary>
        /// Every set, even to the same stage, reruns ChangeImgs so the icons match the stage.
        /// </summary>
        public WizardStage SelectedStage
        {
            get => _selectedStage;
            set
            {
                SetProperty(ref _selectedStage, value);
                ChangeImgs();
            }
        }

        /// <summary>
        /// Each command is created on first access and then cached in its field.
        /// </summary>
        public System.Windows.Input.ICommand NextCommand => _nextCommand =
            _nextCommand ?? new MvxCommand(OnNextCommand);

        public System.Windows.Input.ICommand EnableEnterTagNumberCommand =>
            _enableEnterTagNumberCommand = _enableEnterTagNumberCommand ?? new MvxCommand(() =>
            {
                CanEnterTagNumber = true;
                // The NFC control is shown only if the device reports NFC support. Otherwise it is
                // hidden.
                NfcViewModel.IsNfcVisible = NfcViewModel.NfcProvider.Value.DeviceHasNfc();
            });

        public System.Windows.Input.ICommand DisableEnterTagNumberCommand =>
            _disableEnterTagNumberCommand = _disableEnterTagNumberCommand ?? new MvxCommand(() =>
            {
                // The RENREVEL entry is reset before the field is switched off, so no hidden value
                // reaches GetTag at save time.
                RenrevelTagAutoCompleteSearchModel.Reset();
                CanEnterTagNumber = false;
                if (NfcViewModel.IsNfcVisible)
                {
                    // Turning off RENREVEL entry keeps the NFC control visible and scanning only while
                    // EID entry is still enabled. The pending scan is then cancelled.
                    NfcViewModel.IsNfcVisible = NfcViewModel.IsNfcScanning = CanEnterEidNumber;
                    NfcViewModel.NfcProvider.Value.CancelScan();
                }
            });

        public System.Windows.Input.ICommand EnableEnterEidNumberCommand =>
            _enableEnterEidNumberCommand = _enableEnterEidNumberCommand ?? new MvxCommand(() =>
            {
                // Enabling EID entry does not touch NFC visibility, since NFC reads only fill the
                // RENREVEL field.
                CanEnterEidNumber = true;
            });

        public System.Windows.Input.ICommand DisableEnterEidNumberCommand =>
            _disableEnterEidNumberCommand = _disableEnterEidNumberCommand ?? new MvxCommand(() =>
            {
                // Resetting first means GetTag returns null for EID once the field is off.
                EidAutoCompleteSearchModel.Reset();
                CanEnterEidNumber = false;
            });

        public System.Windows.Input.ICommand EnableEnterRegistrationNumberCommand =>
            _enableEnterRegistrationNumberCommand = _enableEnterRegistrationNumberCommand ?? new MvxCommand(() =>
            {
                CanEnterRegistrationNumber = true;
            });

        public System.Windows.Input.ICommand DisableEnterRegistrationNumberCommand =>
            _disableEnterRegistrationNumberCommand = _disableEnterRegistrationNumberCommand ?? new MvxCommand(() =>
            {
                // Goes through the setter, so errors are cleared and ValidNextButton reruns.
                RegistrationNumber = string.Empty;
                CanEnterRegistrationNumber = false;
            });

        public bool CanEnterTagNumber
        {
            get => _canEnterTagNumber;
            set => SetProperty(ref _canEnterTagNumber, value);
        }

        public bool CanEnterEidNumber
        {
            get => _canEnterEidNumber;
            set => SetProperty(ref _canEnterEidNumber, value);
        }

        public bool CanEnterRegistrationNumber
        {
            get => _canEnterRegistrationNumber;
            set => SetProperty(ref _canEnterRegistrationNumber, value);
        }

        /// <summary>
        /// Like the other Stage1 field setters, each change clears errors and reruns
        /// ValidNextButton.
        /// </summary>
        public string CowNumber
        {
            get => _cowNumber;
            set
            {
                SetProperty(ref _cowNumber, value);
                ClearError();
                ValidNextButton();
            }
        }

        public List<SelectItemModel<LightGroupModel>> GroupItemsSource
        {
            get => _groupItemsSource;
            set => SetProperty(ref _groupItemsSource, value);
        }

        public SelectItemModel<LightGroupModel> GroupSelectedItem
        {
            get => _groupSelectedItem;
            set
            {
                SetProperty(ref _groupSelectedItem, value);
                ClearError();
                ValidNextButton();
            }
        }

        /// <summary>
        /// Example: setting 0 or null makes HaveLactations false and clears CalvingDate. The
        /// CalvingDate setter then reruns ValidSaveCommand, which enables Save.
        /// </summary>
        public int? LactationNumber
        {
            get => _lactationNumber;
            set
            {
                SetProperty(ref _lactationNumber, value);
                HaveLactations = _lactationNumber.GetValueOrDefault(0) > 0;
                // The calving date is cleared whenever the lactation number is not positive, so a
                // stale date is not sent with lactation 0.
                if (!HaveLactations)
                {
                    CalvingDate = null;
                }
                ClearError();
                ValidNextButton();
            }
        }

        public string RegistrationNumber
        {
            get => _registrationNumber;
            set
            {
                SetProperty(ref _registrationNumber, value);
                ClearError();
                ValidNextButton();
            }
        }

        public DateTime? BirthDate
        {
            get => _birthDate;
            set
            {
                SetProperty(ref _birthDate, value);
                ClearError();
                ValidNextButton();
            }
        }

        public DateTime BirthDateMaxDate
        {
            get => _birthDateMaxDate;
            set => SetProperty(ref _birthDateMaxDate, value);
        }

        public DateTime? EntryDate
        {
            get => _entryDate;
            set
            {
                SetProperty(ref _entryDate, value);
                ClearError();
                ValidNextButton();
            }
        }

        /// <summary>
        /// Unlike the Stage1 setters, this reruns save validation, not Next validation.
        /// </summary>
        public DateTime? CalvingDate
        {
            get => _calvingDate;
            set
            {
                SetProperty(ref _calvingDate, value);
                ClearError();
                ValidSaveCommand();
            }
        }

        public bool HaveLactations
        {
            get => _haveLactations;
            set => SetProperty(ref _haveLactations, value);
        }

        public string BackIcon
        {
            get => _backIcon;
            set => SetProperty(ref _backIcon, value);
        }

        public string NextIcon
        {
            get => _nextIcon;
            set => SetProperty(ref _nextIcon, value);
        }

        /// <summary>
        /// Toggles stages: Stage1 goes to Stage2, and any other stage goes to Stage1. It then
        /// revalidates the control that belongs to the new stage.
        /// </summary>
        private void OnNextCommand()
        {
            AppServices.ApplicationProvider.HideKeyBoard();
            SelectedStage = SelectedStage == WizardStage.Stage1 ? WizardStage.Stage2 : WizardStage.Stage1;
            switch (SelectedStage)
            {
                case WizardStage.Stage1:
                    ValidNextButton();
                    break;
                case WizardStage.Stage2:
                    ValidSaveCommand();
                    break;
            }
        }

        /// <summary>
        /// Callback given to NfcViewModel in the constructor.
        /// </summary>
        private void OnTagRead(string tag)
        {
            // A read ends scanning. A null read becomes an empty string, so the RENREVEL text is
            // cleared rather than left as it was.
            NfcViewModel.IsNfcScanning = false;
            if (tag == null)
            {
                tag = string.Empty;
            }

            // The tag is passed through RegexHelper.GetDigitsOnlyFromString before it is stored.
            string newTagNumber = RegexHelper.GetDigitsOnlyFromString(tag);
            // The NFC result always fills the RENREVEL field, never the EID field. It is put in as
            // typed text, not as a selected suggestion.
            RenrevelTagAutoCompleteSearchModel.Text = newTagNumber;
        }

        /// <summary>
        /// Cancel analytics are sent only when the wizard is closed from Stage1, and only after the
        /// close has been awaited.
        /// </summary>
        protected override async Task OnCloseCommand(bool sendAnalytic)
        {
            AppServices.ApplicationProvider.HideKeyBoard();

            await AppServices.NavigationService.CloseViewModel(this);
            if (SelectedStage == WizardStage.Stage1)
            {
                AppServices.AnalyticBizModelProvider.TrackEvent("add_animal", "cancel", "add_animal", IsFinishingAnimal);
            }
        }

        /// <summary>
        /// Maps the stage to icon names. A stage outside the two cases leaves the icons unchanged.
        /// </summary>
        private void ChangeImgs()
        {
            switch (SelectedStage)
            {
                case WizardStage.Stage1:
                    BackIcon = "cancel";
                    NextIcon = "next";
                    break;
                case WizardStage.Stage2:
                    BackIcon = "previous";
                    NextIcon = "save";
                    break;
            }
        }

        /// <summary>
        /// The null check keeps a second call from disposing the NFC view model again.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            if (NfcViewModel != null)
            {
                NfcViewModel.Dispose();
                NfcViewModel = null;
            }
        }

        /// <summary>
        /// Looks only at the first error. Its key decides whether the wizard stays put, jumps to
        /// Stage1 or jumps to Stage2. Keys not listed leave the stage unchanged.
        /// </summary>
        protected override void FocuseSelectedIndex()
        {
            if (ErrorsList == null || ErrorsList.Count == 0)
            {
                return;
            }

            // The list is known to be non-empty here, but the ?. on Key still guards against a
            // null entry.
            var firstError = ErrorsList.FirstOrDefault();
            // Validate which Errors should be on Tab1 //
            switch (firstError?.Key)
            {
                case ErrorTypes.TagTypeNotSpecified:
                case ErrorTypes.CowEntryStatusMissing:
                case ErrorTypes.AnimalAlreadyHasTag:
                case ErrorTypes.TagModelIsMissing:
                case ErrorTypes.CowOnTagDoesNotMatchCow:
                case ErrorTypes.CullingEventCantStartBeforeExistingEvent:
                case ErrorTypes.SameTagAlreadyAssignToThisAnimal:
                case ErrorTypes.StartDateTimeBeforeLastSameEvent:
                case ErrorTypes.NumOfFavoriteReportsLowerThanMin:
                case ErrorTypes.ORNAlreadyInUse:
                case ErrorTypes.AnimalIDLengthExceedsLimit:
                case ErrorTypes.AddEventForbiddenForCow:
                case ErrorTypes.AnimalIdInvalid:
                case ErrorTypes.AnimalIdUpdateIsForbidden:
                case ErrorTypes.CowEntryBirthDateIsAfterOrEqualsToEventStartDate:
                case ErrorTypes.ConditionIsMissing:
                case ErrorTypes.DuplicateAnimalIdForNewborns:
                case ErrorTypes.DuplicateORNForNewborns:
                case ErrorTypes.DuplicateSireChoices:
                case ErrorTypes.EaseIsMissing:
                case ErrorTypes.EventStartDateIsBeforeLastCalvingEvent:
                case ErrorTypes.LactationNumberNotValid:
                case ErrorTypes.LactationNumberUpdateIsForbidden:
                case ErrorTypes.LastCalvingDateUpdateIsForbidden:
                case ErrorTypes.OrnUpdateIsForbidden:
                case ErrorTypes.RemoveEventForbiddenForCow:
                case ErrorTypes.SireChoice1UpdateIsForbidden:
                case ErrorTypes.SireChoice2UpdateIsForbidden:
                case ErrorTypes.SireChoice3UpdateIsForbidden:
                case ErrorTypes.UnknownEventType:
                case ErrorTypes.UpdateEventForbiddenForCow:
                    // These keys leave the current stage unchanged.
                    break;
                case ErrorTypes.AnimalNotFound:
                case ErrorTypes.AnimalIdNotInValidRange:
                case ErrorTypes.AnimalIdInValid:
                case ErrorTypes.AnimalAlreadyExist:
                case ErrorTypes.LactationNumberNegative:
                case ErrorTypes.GroupIsEmpty:
                case ErrorTypes.GroupNotExist:
                case ErrorTypes.BirthDateInTheFuture:
                case ErrorTypes.BirthDateIsMandatory:
                case ErrorTypes.BirthdateAfterCalvingDate:
                case ErrorTypes.BirthdateAfterBreedingDate:
                case ErrorTypes.BirthdateAfterPregnencyCheckDate:
                case ErrorTypes.BirthdateAfterDryOffDate:
                    // Errors about the animal number, group, birth date or lactation count are
                    // shown on Stage1.
                    SelectedStage = WizardStage.Stage1;
                    break;
                case ErrorTypes.RFidTagInvalid:
                case ErrorTypes.SireDetailsMissing:
                case ErrorTypes.ORNIsNotUniqueInFarm:
                case ErrorTypes.CalvingDateIsMandatory:
                case ErrorTypes.CalvingDateNotEmpty:
                case ErrorTypes.CalvingDateInTheFuture:
                case ErrorTypes.CalvingDateAfterBreedingDate:
                case ErrorTypes.CalvingDateAfterPregnancyCheckDate:
                case ErrorTypes.CalvingDateAfterDryOffDate:
                case ErrorTypes.BreedingPropertiesNotEmpty:
                case ErrorTypes.BreedingNumberNegativeOrZero:
                case ErrorTypes.BreedingNumberIsEmpty:
                case ErrorTypes.BreedingDateAfterPregnancyCheckDate:
                case ErrorTypes.BreedingDateAfterDryOffDate:
                case ErrorTypes.BreedingSireIdInValid:
                case ErrorTypes.DryOffDateShouldBeEmpty:
                case ErrorTypes.PregnancyCheckDateNotEmpty:
                case ErrorTypes.PregnancyCheckDateShouldBeBeforeDryOffDate:
                case ErrorTypes.RFidTagAlreadyAsignedToAnimal:
                case ErrorTypes.RenrevelTagAlreadyAsignedToAnimal:
                case ErrorTypes.CullingStateNotChanged:
                case ErrorTypes.AddingCowsIsForbidden:
                    // Errors about tags, registration number, calving and breeding dates, and
                    // adding cows are shown on Stage2.
                    SelectedStage = WizardStage.Stage2;
                    break;
            }
        }
    }
}
