/*
 * Lets the user choose a destination group for a dry-off event. Metadata groups fetched in
 * Initialize become the selectable list, and the group flagged IsDefault is preselected; there is
 * no placeholder row. Saving copies the selected group's id into DestinationGroup before
 * SendEventAction.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events.Lactation;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class DryOffActionViewModel : ActionBaseViewModel
    {
        private List<SelectItemModel<GroupsMetaDataModel>> _itemsSource;
        private SelectItemModel<GroupsMetaDataModel> _selectedItem;

        public DryOffActionViewModel()
        {
            ItemsSource = new List<SelectItemModel<GroupsMetaDataModel>>();
        }

        public List<SelectItemModel<GroupsMetaDataModel>> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        public SelectItemModel<GroupsMetaDataModel> SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                ValidSaveButton();
            }
        }

        protected override async Task OnSaveCommand()
        {
            var eventModel = new DryOffEventModel
            {
                Type = Models.Enums.EventType.DryOff,
            };
            if (SelectedItem?.Model != null)
            {
                eventModel.DestinationGroup = SelectedItem.Model.Id;
            }

            await SendEventAction(eventModel);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await GetMedatData<DryOffEventMetaDataModel>();
        }

        protected override void ValidSaveButton()
        {
            // Only checks that a row is selected; with no placeholder row, any selection counts.
            IsSaveButtonEnabled = SelectedItem != null;
        }

        protected override void SetMetaData<T>(T res)
        {
            if (res is DryOffEventMetaDataModel metaDataModel &&
                metaDataModel?.Groups != null)
            {
                ItemsSource = SearchHelper.GetSelectItemsSource(metaDataModel.Groups, s => s.Name);
                // If no group is flagged as default this yields null, and saving stays disabled
                // until the user picks one.
                SelectedItem = ItemsSource.FirstOrDefault(g => g.Model.IsDefault);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Goes through the setters, so the SelectedItem setter re-runs ValidSaveButton and
            // turns saving off.
            ItemsSource = null;
            SelectedItem = null;
        }
    }
}
