/*
 * Lets the user pick a destination group and sends a Weaning event with that group's id.
 * Initialize loads the weaning metadata, and SetMetaData turns its groups into select items with a
 * caption-only placeholder first. The placeholder is selected at first, so saving stays disabled
 * until a real group is chosen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.NonLactation;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class WeaningActionViewModel : ActionBaseViewModel
    {
        #region Props

        SelectItemModel<GroupsMetaDataModel> _groupSelectedItem;
        public SelectItemModel<GroupsMetaDataModel> GroupSelectedItem
        {
            get => _groupSelectedItem;
            set
            {
                SetProperty(ref _groupSelectedItem, value);
                // Each selection change recomputes the save button state.
                ValidSaveButton();
            }
        }

        List<SelectItemModel<GroupsMetaDataModel>> _groupsItemsSource;
        public List<SelectItemModel<GroupsMetaDataModel>> GroupsItemsSource
        {
            get => _groupsItemsSource;
            set => SetProperty(ref _groupsItemsSource, value);
        }
        #endregion ##################################################################################

        public WeaningActionViewModel()
        {
            GroupsItemsSource = new List<SelectItemModel<GroupsMetaDataModel>>();
        }

        protected override async Task OnSaveCommand()
        {
            var model = new WeaningEventModel()
            {
                Type = Models.Enums.EventType.Weaning
            };
            // The placeholder has no Model, so in that case DestinationGroup is left unset.
            if (GroupSelectedItem?.Model != null)
                model.DestinationGroup = GroupSelectedItem.Model.Id;

            await SendEventAction(model);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await GetMedatData<WeaningEventMetadataModel>();
        }

        protected override void SetMetaData<T>(T res)
        {
            var metaData = res as WeaningEventMetadataModel;

            // With no groups, the empty list from the constructor remains and saving stays
            // disabled.
            if (metaData?.Groups != null)
            {
                GroupsItemsSource = SearchHelper.GetSelectItemsSource(metaData.Groups, s => s.Name);
                // The placeholder carries only a caption and no Model, which is what keeps it from
                // counting as a valid choice.
                GroupsItemsSource.Insert(0, new SelectItemModel<GroupsMetaDataModel>()
                {
                    Caption = TextSource["EventActionView_SelectDestination"]
                });
                GroupSelectedItem = GroupsItemsSource.FirstOrDefault();
            }
            ValidSaveButton();
        }

        protected override void ValidSaveButton()
        {
            // Enabled only for an item that wraps an actual group.
            IsSaveButtonEnabled = GroupSelectedItem?.Model != null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The backing fields are cleared directly, so no change notification or save-button
            // update is raised.
            _groupSelectedItem = null;
            _groupsItemsSource = null;
        }
    }
}
