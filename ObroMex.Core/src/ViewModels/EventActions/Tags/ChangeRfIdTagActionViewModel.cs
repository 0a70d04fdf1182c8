/*
 * Collects a replacement RFID tag number for the current entity and sends it as a ChangeRfIdTag
 * event. It uses the same input flow as the other tag actions: typed text or a suggestion built
 * from the unassigned tags in the tag-replacement metadata. Initialize loads the metadata and
 * SetMetaData wires the search model. The save button follows whether the text is non-empty, and
 * OnDestroy disposes and clears the search model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.NonLactation.Tags;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.EventActions.Tags
{
    public class ChangeRfIdTagActionViewModel : ActionBaseViewModel
    {
        #region Props

        private AutoCompleteSearchModel<TagModel> _tagCompleteSearchModel;
        public AutoCompleteSearchModel<TagModel> TagCompleteSearchModel
        {
            get => _tagCompleteSearchModel;
            set => SetProperty(ref _tagCompleteSearchModel, value);
        }
        #endregion ##################################################################################


        public ChangeRfIdTagActionViewModel()
        {
            TagCompleteSearchModel = new AutoCompleteSearchModel<TagModel>(false);
        }

        protected override async Task OnSaveCommand()
        {
            var model = new ChangeRfIdTagEventModel()
            {
                Type = Models.Enums.EventType.ChangeRfIdTag,
                Tag = new TagModel { TagType = Models.Enums.TagType.RfId }
            };

            // A chosen suggestion's TagNumber wins over the free text.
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
            // Null or wrong-typed metadata leaves the search model without suggestions or
            // handlers.
            if (metaData == null)
                return;

            InitTagCompleteSearchModel(metaData.UnassignedTags);
            // Text changes keep the save button state current.
            TagCompleteSearchModel.TextChanged += t =>
            {
                ValidSaveButton();
            };
            TagCompleteSearchModel.SelectedItemChanged += item =>
            {
                // The keyboard is hidden only when a non-null suggestion is picked.
                if (item != null)
                    AppServices.ApplicationProvider.HideKeyBoard();
            };

            ValidSaveButton();
        }

        private void InitTagCompleteSearchModel(List<TagModel> unassignedTags)
        {
            // A null list is replaced so the suggestion helper always receives a list.
            if (unassignedTags is null)
                unassignedTags = new List<TagModel>();

            TagCompleteSearchModel.SelectedItem = null;
            TagCompleteSearchModel.Text = null;

            TagCompleteSearchModel.SuggestionsList = SearchHelper.GetSearchSuggestions(unassignedTags, s => s.TagNumber);
        }

        protected override void ValidSaveButton()
        {
            // Only the text matters; a whitespace-only value still enables saving.
            IsSaveButtonEnabled = !string.IsNullOrEmpty(TagCompleteSearchModel?.Text);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (TagCompleteSearchModel != null)
            {
                TagCompleteSearchModel.Dispose();
                TagCompleteSearchModel = null;
            }
        }
    }
}
