/*
 * The shared base of the wand tag-assignment dialogs. A subclass calls Initialize with a tag type
 * and then InitAnimalCompleteSearchModel, which loads search entities, keeps only animals, and
 * builds an autocomplete over their names. Typing changes the assign button colour when the text
 * matches an animal name exactly. Choosing a suggestion hides the keyboard. AssignCommand looks up
 * the typed animal, pairs the tag through the wand reader, and reports the result to the caller's
 * callback. The dialog is dismissed only when pairing returns no error message. ClearViewModel
 * detaches the autocomplete handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.Wand;
using ObroMex.Core.Models.Wand.WandReaders;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.Wand.Dialogs
{
    public abstract class WandAssignTagBaseViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        public event HideKeyboardDelegate OnHideKeyboard;
        public event DismissDialogDelegate OnDismiss;

        /// <summary>
        /// Holds the enum default until a subclass calls Initialize. OnAssign branches on this
        /// value.
        /// </summary>
        private TagType _tagType;
        private AutoCompleteSearchModel<string> _animalIdAutoCompleteSearchModel;
        /// <summary>
        /// The animal-only entities behind the suggestions. Both the text-change handler and
        /// OnAssign match against this list by exact EntityName.
        /// </summary>
        private List<SearchEntity> _animalsSource;
        private readonly WandReader _wandReader;
        /// <summary>
        /// Receives each result item together with the flag false. OnAssign invokes it for failed
        /// pairings as well as successful ones.
        /// </summary>
        private readonly Func<WandResultReportItem, bool, Task> _addWandResultReportItemAction;

        public AutoCompleteSearchModel<string> AnimalIdAutoCompleteSearchModel
        {
            get => _animalIdAutoCompleteSearchModel;
            set => SetProperty(ref _animalIdAutoCompleteSearchModel, value);
        }

        private string _iconName;
        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        private string _itemColor;
        public string ItemColor
        {
            get => _itemColor;
            set => SetProperty(ref _itemColor, value);
        }

        /// <summary>
        /// Starts with the same colour the text handler uses for "no matching animal".
        /// </summary>
        private string _assignButtonBackground = "#D1EBF7";

        public string AssignButtonBackground
        {
            get => _assignButtonBackground;
            set => SetProperty(ref _assignButtonBackground, value);
        }

        private string _tagNumber;
        public string TagNumber
        {
            get => _tagNumber;
            set => SetProperty(ref _tagNumber, value);
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        private ICommand _assignCommand;
        /// <summary>
        /// The command is created lazily on first access and then reused.
        /// </summary>
        public ICommand AssignCommand => _assignCommand ?? (_assignCommand = new MvxAsyncCommand(OnAssign));

        public WandAssignTagBaseViewModel(WandReader wandReader,
            Func<WandResultReportItem, bool, Task> addWandResultReportItemAction)
        {
            _wandReader = wandReader;
            _addWandResultReportItemAction = addWandResultReportItemAction;
        }

        protected void Initialize(TagType tagType)
        {
            _tagType = tagType;
        }

        public void ClearViewModel()
        {
            // The model exists only if InitAnimalCompleteSearchModel found data, so the null check
            // avoids unsubscribing from nothing.
            if (AnimalIdAutoCompleteSearchModel != null)
            {
                AnimalIdAutoCompleteSearchModel.TextChanged -= AnimalIdAutoCompleteSearchModel_TextChanged;
                AnimalIdAutoCompleteSearchModel.SelectedItemChanged -=
                    AnimalIdAutoCompleteSearchModel_SelectedItemChanged;
            }
        }

        protected async Task InitAnimalCompleteSearchModel()
        {
            var searchEntitiesOutput = await AppServices.DataService.GetSearchEntities();
            // On an error or empty output, nothing is built and AnimalIdAutoCompleteSearchModel
            // keeps its previous value. When it is still null, OnAssign returns at its first
            // guard.
            if (!searchEntitiesOutput.HasError && searchEntitiesOutput.HasData)
            {
                _animalsSource = searchEntitiesOutput.Data?.Result?.Where(e => e.IsAnimal).Select(e => e).ToList();
                AnimalIdAutoCompleteSearchModel = new AutoCompleteSearchModel<string>(true)
                {
                    SelectedItem = null,
                    Text = null,
                    Mode = SearchMode.StartWith,
                    SuggestionsList = SearchHelper.GetSearchSuggestions(_animalsSource, s => s.EntityName).Select(s =>
                        new SelectItemModel<string>
                        {
                            Caption = s.Caption,
                            Index = s.Index,
                            Model = s.Model.EntityName
                        }).ToList()
                };
                // The handlers are attached here and detached in ClearViewModel.
                AnimalIdAutoCompleteSearchModel.TextChanged += AnimalIdAutoCompleteSearchModel_TextChanged;
                AnimalIdAutoCompleteSearchModel.SelectedItemChanged += AnimalIdAutoCompleteSearchModel_SelectedItemChanged;
            }
        }

        private void AnimalIdAutoCompleteSearchModel_SelectedItemChanged(SelectItemModel<string> item)
        {
            // A null item means the selection was cleared, so the keyboard is left as it is.
            if (item != null)
            {
                AppServices.ApplicationProvider.HideKeyBoard();
                OnHideKeyboard?.Invoke();
            }
        }

        private void AnimalIdAutoCompleteSearchModel_TextChanged(string text)
        {
            AnimalIdAutoCompleteSearchModel.SearchTerm = text;
            SearchEntity foundAnimal = null;
            // Empty text skips the lookup, so the button shows the "not found" colour.
            if (!string.IsNullOrEmpty(text))
                foundAnimal = _animalsSource.FirstOrDefault(entity => entity.EntityName == text);
            // For example, a list containing "1234" with typed text "123" gives no match and the
            // lighter colour. Typing "1234" gives a match and "#1999D6".
            AssignButtonBackground = foundAnimal == null ? "#D1EBF7" : "#1999D6";
        }

        private async Task OnAssign()
        {
            IsLoading = true;
            try
            {
                // Returns without pairing, reporting or dismissing when there is no text, no
                // reader or no callback. IsLoading is still cleared by the finally block.
                if (string.IsNullOrEmpty(AnimalIdAutoCompleteSearchModel?.Text) || _wandReader == null ||
                    _addWandResultReportItemAction == null) return;
                var searchEntity =
                    _animalsSource.FirstOrDefault(entity => entity.EntityName == AnimalIdAutoCompleteSearchModel.Text);
                // Text that is not an exact animal name, such as a partial entry, silently does
                // nothing.
                if (searchEntity == null) return;
                var resultItem = new WandResultReportItem
                {
                    AnimalId = searchEntity.EntityId,
                    AnimalName = searchEntity.EntityName,
                    Title = searchEntity.EntityName
                };
                EventType eventType;
                if (_tagType == TagType.RfId)
                {
                    resultItem.EidTagNumber = TagNumber;
                    // For RfId, the event is an update when the animal has no RFID tag yet and a
                    // replace when it already has one.
                    eventType = string.IsNullOrEmpty(searchEntity.EntityRfidTagNumber)
                        ? EventType.NFC_UPDATE_RFID
                        : EventType.NFC_REPLACE_RFID;
                }
                else
                {
                    resultItem.FlexTagNumber = TagNumber;
                    // For the other tag types, EntityAlias plays that role: an empty alias gives
                    // an update, and an existing alias gives a replace.
                    eventType = string.IsNullOrEmpty(searchEntity.EntityAlias)
                        ? EventType.NFC_UPDATE_COW_ID
                        : EventType.NFC_REPLACE_COW_ID;
                }
                // An empty or null message from PairTags is treated as success. Any other text
                // becomes the error shown in the dialog and stored on the result item.
                ErrorMessage = await _wandReader.PairTags(TagNumber, resultItem.AnimalId, eventType, _tagType);
                resultItem.ErrorMessage = ErrorMessage;
                resultItem.HasError = !string.IsNullOrEmpty(ErrorMessage);
                await _addWandResultReportItemAction.Invoke(resultItem, false);
                // On failure the dialog stays open with ErrorMessage set, so the user can retry.
                if (string.IsNullOrEmpty(ErrorMessage))
                    OnDismiss?.Invoke();
            }
            finally
            {
                IsLoading = false;
            }
        }

        public delegate void HideKeyboardDelegate();

        public delegate void DismissDialogDelegate();
    }
}
