/*
 * Initialize loads TagReplacementEventMetadataModel, and SetMetaData fills the autocomplete with
 * the unassigned tags and wires its events. The save button tracks whether any search text is
 * present. An NFC read writes into the same search text, so every input path ends at
 * TagCompleteSearchModel.
 */
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.NonLactation.Tags;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels.NFC;
using MvvmCross;

namespace ObroMex.Core.ViewModels.EventActions.Tags
{
    /// <summary>
    /// Screen for recording an RENREVEL tag change; the tag number comes from a picked suggestion, typed
    /// text or an NFC read.
    /// </summary>
    public class ChangeRenrevelTagActionViewModel : ActionBaseViewModel
    {
      #region Constructor

        public ChangeRenrevelTagActionViewModel()
        {
            TagCompleteSearchModel = new AutoCompleteSearchModel<TagModel>();
            // Reads are delivered to OnTagRead; the NFC model is disposed and cleared in
            // OnDestroy.
            NfcViewModel = new NfcViewModel(OnTagRead);
        }

        private NfcViewModel _nfcViewModel;

        public NfcViewModel NfcViewModel
        {
            get => _nfcViewModel;
            set => SetProperty(ref _nfcViewModel, value);
        }
      #endregion

        #region Properties

        private AutoCompleteSearchModel<TagModel> _tagCompleteSearchModel;
        public AutoCompleteSearchModel<TagModel> TagCompleteSearchModel
        {
            get => _tagCompleteSearchModel;
            set => SetProperty(ref _tagCompleteSearchModel, value);
        }

        #endregion

        #region Commands - Execute

        protected override async Task OnSaveCommand()
        {
            // The tag type is fixed to Renrevel; only the number varies between saves.
            var eventModel = new ChangeRenrevelTagEventModel
            {
                Type = EventType.ChangeRenrevelTag,
                Tag = new TagModel { TagType = TagType.Renrevel }
            };
            // A picked suggestion takes precedence. Typed or NFC text is used only when no
            // suggestion carrying a model is selected.
            if (TagCompleteSearchModel.SelectedItem?.Model != null)
            {
                eventModel.Tag.TagNumber = TagCompleteSearchModel.SelectedItem.Model.TagNumber;
            }
            else
            {
                eventModel.Tag.TagNumber = TagCompleteSearchModel.Text;
            }

            await SendEventAction(eventModel);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await this.GetMedatData<TagReplacementEventMetadataModel>();
        }

        protected override void SetMetaData<T>(T res)
        {
            // Metadata of any other type is ignored, and the suggestions stay as they were.
            if (!(res is TagReplacementEventMetadataModel metadata)) 
                return;

            InitTagCompleteSearchModel(metadata.UnassignedTags);
            // Handlers are attached each time matching metadata arrives; every text change
            // re-evaluates the save button.
            TagCompleteSearchModel.TextChanged += t =>
            {
                ValidSaveButton();
            };

            // Only picking an item hides the keyboard; clearing the selection leaves it as it is.
            TagCompleteSearchModel.SelectedItemChanged += item =>
            {
                if (item != null)
                {
                    AppServices.ApplicationProvider.HideKeyBoard();
                }
            };

            // The text was just reset to null, so the button starts disabled.
            ValidSaveButton();
        }
        private void InitTagCompleteSearchModel(System.Collections.Generic.List<TagModel> unassignedTags )
        {
            // A null list becomes empty, so SearchHelper always receives a list.
            unassignedTags = unassignedTags ?? new System.Collections.Generic.List<TagModel>();

            // Previous selection and text are cleared before the suggestions, keyed by TagNumber,
            // are loaded.
            TagCompleteSearchModel.SelectedItem = null;
            TagCompleteSearchModel.Text = null;
            TagCompleteSearchModel.SuggestionsList =
                SearchHelper.GetSearchSuggestions(unassignedTags, s => s.TagNumber);
        }

        protected override void ValidSaveButton()
        {
            // Only the text is checked, not the selection.
            IsSaveButtonEnabled = !string.IsNullOrEmpty(TagCompleteSearchModel?.Text);
        }

        #endregion

        #region Nfc

        /// <summary>
        /// Disposes the NFC reader and the autocomplete model, then clears the references so a
        /// second call skips them.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (NfcViewModel != null)
            {
                NfcViewModel.Dispose();
                NfcViewModel = null;
            }
            if (TagCompleteSearchModel != null)
            {
                TagCompleteSearchModel.Dispose();
                TagCompleteSearchModel = null;
            }

        }
        private void OnTagRead(string tag)
        {
            // Scanning stops after a single read.
            NfcViewModel.IsNfcScanning = false;
            // A null reading becomes an empty string before the digit helper runs. The result
            // overwrites typed text but not a selected suggestion, which still wins on save.
            tag = tag ?? string.Empty;
            var digitsOnlyFromString = RegexHelper.GetDigitsOnlyFromString(tag);
            TagCompleteSearchModel.Text = digitsOnlyFromString;
        }

        #endregion
    }
}
