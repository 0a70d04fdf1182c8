/*
 * Gathers a description for a general event through an autocomplete box. Metadata descriptions
 * become its suggestion list, and its text and selection events keep the save button enabled only
 * while text is present. Whatever text is in the box, picked or typed, is saved as both key and
 * value of the description. OnDestroy detaches the handlers and disposes the box.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.NonLactation;
using ObroMex.Core.Models.Infra;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class GeneralEventActionViewModel : ActionBaseViewModel
    {
        private AutoCompleteSearchModel<SelectableItemModel> _infoSearch;

        public GeneralEventActionViewModel()
        {
            InfoSearch = new AutoCompleteSearchModel<SelectableItemModel>(false);
        }

        public AutoCompleteSearchModel<SelectableItemModel> InfoSearch
        {
            get => _infoSearch;
            set
            {
                _infoSearch = value;
                // Raises the change notification on every assignment, without comparing against
                // the old value.
                RaisePropertyChanged(() => InfoSearch);
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await GetMedatData<GeneralMetaDataModel>();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (InfoSearch != null)
            {
                InfoSearch.SelectedItemChanged -= InfoSearch_SelectedItemChanged;
                InfoSearch.TextChanged -= InfoSearch_TextChanged;
                // Handlers are removed before Dispose so the box no longer calls into this view
                // model.
                InfoSearch.Dispose();
                InfoSearch = null;
            }
        }

        protected override void SetMetaData<T>(T res)
        {
            // Base handling runs first; missing metadata or descriptions then fall back to an
            // empty suggestion list.
            base.SetMetaData(res);

            var dataModel = res as GeneralMetaDataModel;
            var items = dataModel?.Descriptions ?? new List<SelectableItemModel>();
            InitSuggestionsList(items);
        }

        protected override void ValidSaveButton()
        {
            IsSaveButtonEnabled = !string.IsNullOrEmpty(InfoSearch.Text);
        }

        protected override async Task OnSaveCommand()
        {
            var value = new SelectableItemModel
            {
                Key = InfoSearch.Text,
                Value = InfoSearch.Text
            };

            var eventModel = new GeneralEventModel
            {
                Type = Models.Enums.EventType.General,
                Description = value
            };

            await SendEventAction(eventModel);
        }

        private void InitSuggestionsList(List<SelectableItemModel> items)
        {
            InfoSearch.Reset();
            // Detaching before attaching keeps a repeated metadata load from subscribing the
            // handlers twice.
            InfoSearch.TextChanged -= InfoSearch_TextChanged;
            InfoSearch.TextChanged += InfoSearch_TextChanged;
            InfoSearch.SelectedItemChanged -= InfoSearch_SelectedItemChanged;
            InfoSearch.SelectedItemChanged += InfoSearch_SelectedItemChanged;
            InfoSearch.SuggestionsList = SearchHelper.GetSearchSuggestions(items, s => s.Value);
            ValidSaveButton();
        }

        private void InfoSearch_TextChanged(string obj)
        {
            ValidSaveButton();
        }

        private void InfoSearch_SelectedItemChanged(SelectItemModel<SelectableItemModel> item)
        {
            ValidSaveButton();

            // Hides the keyboard once a suggestion is picked, not when the selection is cleared.
            if (item != null)
                AppServices.ApplicationProvider.HideKeyBoard();
        }
    }
}
