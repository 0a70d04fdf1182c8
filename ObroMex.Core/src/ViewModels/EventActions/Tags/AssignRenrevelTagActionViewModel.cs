/*
 * Collects a Renrevel tag number for the current entity and sends it as an AssignRenrevelTag
 * event. The number can be typed, chosen from suggestions built from unassigned tags in the
 * tag-replacement metadata, or read by NFC. Initialize loads the metadata, and SetMetaData fills
 * the suggestions, hooks text and selection events and sets start-with matching. The save button
 * is enabled whenever the search text is non-empty. OnDestroy disposes and clears both the search
 * model and the NFC view model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.NonLactation.Tags;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels.NFC;

namespace ObroMex.Core.ViewModels.EventActions.Tags
{
    public class AssignRenrevelTagActionViewModel : ActionBaseViewModel
    {
        #region Props

        private AutoCompleteSearchModel<TagModel> _tagCompleteSearchModel;
        public AutoCompleteSearchModel<TagModel> TagCompleteSearchModel
        {
            get => _tagCompleteSearchModel;
            set => SetProperty(ref _tagCompleteSearchModel, value);
        }

        private NfcViewModel _nfcViewModel;
        public NfcViewModel NfcViewModel
        {
            get => _nfcViewModel;
            set => SetProperty(ref _nfcViewModel, value);
        }
        #endregion ##################################################################################

        public AssignRenrevelTagActionViewModel()
        {
            TagCompleteSearchModel = new AutoCompleteSearchModel<TagModel>(false);
            // Each NFC read is passed to OnTagRead, which writes into the search text.
            NfcViewModel = new NfcViewModel(OnTagRead, true);
        }

        protected override async Task OnSaveCommand()
        {
            // OnDestroy sets this to null, so a save after teardown does nothing.
            if (TagCompleteSearchModel is null)
                return;

            var model = new AssignRenrevelTagEventModel()
            {
                Type = Models.Enums.EventType.AssignRenrevelTag,
                Tag = new TagModel { TagType = Models.Enums.TagType.Renrevel }
            };
            // A chosen suggestion's TagNumber takes priority; otherwise the free text is sent as
            // typed.
            if (TagCompleteSearchModel.SelectedItem?.Model != null)
                model.Tag.TagNumber = TagCompleteSearchModel.SelectedItem.Model.TagNumber;
            else
                model.Tag.TagNumber = TagCompleteSearchModel.Text;

            await SendEventAction(model);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await GetMedatData<TagReplacementEventMetadataModel>();
        }

        protected override void SetMetaData<T>(T res)
        {
            var metaData = res as TagReplacementEventMetadataModel;
            // Without metadata no suggestions or handlers are set and ValidSaveButton is not
            // called here.
            if (metaData == null)
                return;

            InitTagCompleteSearchModel(metaData.UnassignedTags);
            // Keeps the save button in step with every change of the search text.
            TagCompleteSearchModel.TextChanged += t =>
            {
                ValidSaveButton();
            };
            TagCompleteSearchModel.Mode = SearchMode.StartWith;
            TagCompleteSearchModel.SelectedItemChanged += item =>
            {
                // Only a real selection hides the keyboard; a selection reset to null leaves it as
                // it is.
                if (item != null)
                    AppServices.ApplicationProvider.HideKeyBoard();
            };

            ValidSaveButton();
        }

        protected override void ValidSaveButton()
        {
            // Only the text decides, not the selection; a whitespace-only string still enables
            // saving.
            IsSaveButtonEnabled = !string.IsNullOrEmpty(TagCompleteSearchModel?.Text);
        }

        private void InitTagCompleteSearchModel(List<TagModel> unassignedTags)
        {
            // A null list becomes empty, so the suggestions list is set to an empty result rather
            // than left unset.
            if (unassignedTags is null)
                unassignedTags = new List<TagModel>();

            // Selection and text are cleared before the new suggestions are applied.
            TagCompleteSearchModel.SelectedItem = null;
            TagCompleteSearchModel.Text = null;

            TagCompleteSearchModel.SuggestionsList = SearchHelper.GetSearchSuggestions(unassignedTags, s => s.TagNumber);
        }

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
            // Scanning stops after the first read is received.
            NfcViewModel.IsNfcScanning = false;

            if (tag is null)
                tag = string.Empty;

            // A null read has been turned into an empty string, so the helper always receives a
            // string and the text is always replaced.
            var digitsOnlyTag = RegexHelper.GetDigitsOnlyFromString(tag);
            TagCompleteSearchModel.Text = digitsOnlyTag;
        }
    }
}
