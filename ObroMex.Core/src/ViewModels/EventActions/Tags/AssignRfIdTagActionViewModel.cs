/*
 * Collects an RFID tag number for the current entity and sends it as an AssignRfIdTag event. The
 * tag number is typed, or chosen from suggestions built from the unassigned tags in the
 * tag-replacement metadata. Initialize loads that metadata, and SetMetaData resets the search
 * model, fills suggestions, and wires text and selection events. The save button follows whether
 * the search text is non-empty, and OnDestroy disposes and clears the search model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.NonLactation.Tags;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.EventActions.Tags
{
    public class AssignRfIdTagActionViewModel : ActionBaseViewModel
    {
        #region Props

        private AutoCompleteSearchModel<TagModel> _tagCompleteSearchModel;
        public AutoCompleteSearchModel<TagModel> TagCompleteSearchModel
        {
            get => _tagCompleteSearchModel;
            set => SetProperty(ref _tagCompleteSearchModel, value);
        }
        #endregion ##################################################################################

        public AssignRfIdTagActionViewModel()
        {
            TagCompleteSearchModel = new AutoCompleteSearchModel<TagModel>(false);
        }

        protected override async Task OnSaveCommand()
        {
            var model = new AssignRfIdTagEventModel()
            {
                Type = Models.Enums.EventType.AssignRfIdTag,
                Tag = new TagModel { TagType = Models.Enums.TagType.RfId }
            };
            // A chosen suggestion's TagNumber is preferred; otherwise the raw typed text is sent.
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
            // With no metadata the suggestions stay unset and no event handlers are attached.
            if (metaData == null)
                return;

            InitTagCompleteSearchModel(metaData.UnassignedTags);
            // Each text change recomputes the save button state.
            TagCompleteSearchModel.TextChanged += t =>
            {
                ValidSaveButton();
            };
            TagCompleteSearchModel.SelectedItemChanged += item =>
            {
                if (item != null)
                    AppServices.ApplicationProvider.HideKeyBoard();
            };

            ValidSaveButton();
        }

        protected override void ValidSaveButton()
        {
            // Whitespace-only text counts as non-empty and enables saving.
            IsSaveButtonEnabled = !string.IsNullOrEmpty(TagCompleteSearchModel?.Text);
        }

        private void InitTagCompleteSearchModel(List<TagModel> unassignedTags)
        {
            if (unassignedTags is null)
                unassignedTags = new List<TagModel>();

            // Start-with matching is set here, inside the reset, before the suggestions are built.
            TagCompleteSearchModel.Mode = SearchMode.StartWith;
            TagCompleteSearchModel.SelectedItem = null;
            TagCompleteSearchModel.Text = null;

            // Suggestions are keyed on each tag's TagNumber.
            TagCompleteSearchModel.SuggestionsList = SearchHelper.GetSearchSuggestions(unassignedTags, s => s.TagNumber);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // After this the property is null, and OnSaveCommand here has no null check.
            if (TagCompleteSearchModel != null)
            {
                TagCompleteSearchModel.Dispose();
                TagCompleteSearchModel = null;
            }
        }
    }
}
