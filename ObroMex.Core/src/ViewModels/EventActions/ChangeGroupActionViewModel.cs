/*
 * Lets the user pick a destination group for a change-group event. Initialize asks the base class
 * for change-group metadata, and SetMetaData turns its groups into a selectable list headed by a
 * placeholder row, which it selects. Every selection change re-runs ValidSaveButton, so saving
 * stays off until a row carrying a real group model is chosen. OnSaveCommand then copies that
 * group's id and name into the event sent by SendEventAction.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Events.NonLactation;
using ObroMex.Core.Models.Infra;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class ChangeGroupActionViewModel : ActionBaseViewModel
    {
        private SelectItemModel<GroupsMetaDataModel> _groupSelectedItem;
        private List<SelectItemModel<GroupsMetaDataModel>> _groupsItemsSource;

        public ChangeGroupActionViewModel()
        {
            GroupsItemsSource = new List<SelectItemModel<GroupsMetaDataModel>>();
        }

        public List<SelectItemModel<GroupsMetaDataModel>> GroupsItemsSource
        {
            get => _groupsItemsSource;
            set => SetProperty(ref _groupsItemsSource, value);
        }

        public SelectItemModel<GroupsMetaDataModel> GroupSelectedItem
        {
            get => _groupSelectedItem;
            set
            {
                SetProperty(ref _groupSelectedItem, value);
                // Re-evaluated on each change so the save button follows the current pick.
                ValidSaveButton();
            }
        }

        protected override async Task OnSaveCommand()
        {
            var eventModel = new ChangeGroupEventModel
            {
                Type = Models.Enums.EventType.ChangeGroup,
            };
            // The placeholder row has no Model, so in that case the event goes out without a new
            // group id or name.
            if (GroupSelectedItem?.Model != null)
            {
                eventModel.NewGroupId = GroupSelectedItem.Model.Id;
                eventModel.NewGroupName = GroupSelectedItem.Model.Name;
            }
            await SendEventAction(eventModel);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await GetMedatData<Models.Events.MetaData.ChangeGroupEventMetadataModel>();
        }

        protected override void SetMetaData<T>(T res)
        {
            if (res is Models.Events.MetaData.ChangeGroupEventMetadataModel metaDataModel &&
                metaDataModel?.Groups != null)
            {
                GroupsItemsSource = SearchHelper.GetSelectItemsSource(metaDataModel.Groups, s => s.Name);
                // insert empty option
                GroupsItemsSource.Insert(0, new SelectItemModel<GroupsMetaDataModel>
                {
                    Caption = TextSource["EventActionView_SelectDestination"]
                });
                // The placeholder was inserted at index 0, so this selects it and leaves saving
                // disabled.
                GroupSelectedItem = GroupsItemsSource.FirstOrDefault();
            }
            // Runs even when the metadata has no groups, so the button state is set either way.
            ValidSaveButton();
        }

        protected override void ValidSaveButton()
        {
            IsSaveButtonEnabled = GroupSelectedItem?.Model != null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the backing fields directly, bypassing the setters, so no change notification
            // or save-button check happens here.
            _groupSelectedItem = null;
            _groupsItemsSource = null;
        }
    }
}
