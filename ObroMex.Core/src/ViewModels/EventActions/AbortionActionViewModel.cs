/*
 * Drives the abortion event screen, where the user chooses whether the abortion opens a new
 * lactation or keeps the current one. It also offers a cow group for the chosen case. Initialize
 * runs the base setup and forces the same-lactation choice on beef farms. It then fetches metadata
 * through the base, which hands the result back to SetMetaData. The metadata preselects the
 * lactation choice and fills the group list. Each change of the two choice flags reruns the
 * save-button check, and the save command turns the flags into one of two event models that the
 * base sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Events.Lactation;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class AbortionActionViewModel : ActionBaseViewModel
    {
        private AbortionEventMetadataModel _metaData;
        private List<SelectItemModel<GroupsMetaDataModel>> _groupsItemsSource;
        private SelectItemModel<GroupsMetaDataModel> _groupSelectedItem;
        private bool _isAbortionNew;
        private bool _isBeefMode;
        private bool _newLactation;
        private bool _sameLactation;

        public AbortionActionViewModel()
        {
            GroupsItemsSource = new List<SelectItemModel<GroupsMetaDataModel>>();
        }

        public AbortionEventMetadataModel MetaData
        {
            get => _metaData;
            set => SetProperty(ref _metaData, value);
        }

        public List<SelectItemModel<GroupsMetaDataModel>> GroupsItemsSource
        {
            get => _groupsItemsSource;
            set => SetProperty(ref _groupsItemsSource, value);
        }

        public SelectItemModel<GroupsMetaDataModel> GroupSelectedItem
        {
            get => _groupSelectedItem;
            set => SetProperty(ref _groupSelectedItem, value);
        }

        public bool IsAbortionNew
        {
            get => _isAbortionNew;
            set => SetProperty(ref _isAbortionNew, value);
        }

        public bool IsBeefMode
        {
            get => _isBeefMode;
            set => SetProperty(ref _isBeefMode, value);
        }

        public bool NewLactation
        {
            get => _newLactation;
            set
            {
                SetProperty(ref _newLactation, value);
                // Changing this flag rebuilds the group list, because new and same lactation take
                // their groups from separate metadata lists.
                InitCowsGroups();
                ValidSaveButton();
            }
        }

        public bool SameLactation
        {
            get => _sameLactation;
            set
            {
                SetProperty(ref _sameLactation, value);
                ValidSaveButton();
            }
        }

        protected override async Task OnSaveCommand()
        {
            BaseEventModel eventModel = GetabortionEvent();
            await SendEventAction(eventModel);
        }

        private BaseEventModel GetabortionEvent()
        {
            // NewLactation is tested first, so it wins if both flags are set; with neither set,
            // the same-lactation event is built.
            if (NewLactation)
            {
                var eventModel = new AbortionNewLactationEventModel()
                {
                    Type = EventType.AbortionNewLactation
                };

                // The destination group is sent only when a selected item with a model exists, so
                // an empty group list leaves it unset; the same-lactation event carries no group
                // at all.
                if (GroupSelectedItem?.Model != null)
                {
                    eventModel.DestinationGroup = GroupSelectedItem.Model.Id;
                }

                return eventModel;
            }

            return new AbortionSameLactationEventModel()
            {
                Type = EventType.AbortionSameLactation
            };
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            IsBeefMode = AppServices.LoginService.FarmModePlan == FarmMode.Beef;

            if (IsBeefMode)
            {
                // SameLactation is set before NewLactation because the NewLactation setter
                // rebuilds the group list and must already see the same-lactation choice.
                SameLactation = true;
                NewLactation = false;
            }

            await GetMedatData<AbortionEventMetadataModel>();
        }

        protected override void SetMetaData<T>(T res)
        {
            // A failed metadata request arrives here as null, which fails this type test. Nothing
            // below runs, so the flags and the save button keep their earlier state.
            if (!(res is AbortionEventMetadataModel))
            {
                return;
            }

            MetaData = res as AbortionEventMetadataModel;

            if (!IsBeefMode && MetaData.OpenNewLactation.HasValue)
            {
                // Within each branch the order of the two assignments decides the group list.
                // Setting NewLactation first, while SameLactation is still false, loads the
                // new-lactation groups. Setting SameLactation first makes the later NewLactation
                // setter load the same-lactation groups.
                if (MetaData.OpenNewLactation.Value)
                {
                    NewLactation = true;
                    SameLactation = false;
                }
                else
                {
                    SameLactation = true;
                    NewLactation = false;
                }
            }
            else
            {
                // Beef mode, or metadata with no preference, leaves the flags as they are and only
                // builds the group list for the choice SameLactation holds now. In the
                // no-preference case both flags are still false, so the save button stays disabled
                // until the user chooses.
                InitCowsGroups();
            }

            // Records whether the event type offered by the caller is the new-lactation abortion.
            IsAbortionNew = EventAction.AvailableEvents.Type == EventType.AbortionNewLactation;
            ValidSaveButton();
        }

        private void InitCowsGroups()
        {
            if (SameLactation)
            {
                GroupsItemsSource = SearchHelper.GetSelectItemsSource(
                    MetaData?.CowsGroupsSameLactation, s => s.Name);
                // The group the metadata marks as default is preselected.
                GroupSelectedItem =
                    GroupsItemsSource.FirstOrDefault(g => g.Model.IsDefault);
            }
            else
            {
                GroupsItemsSource = SearchHelper.GetSelectItemsSource(MetaData?.CowsGroupsNewLactation,
                    s => s.Name);
                GroupSelectedItem =
                    GroupsItemsSource.FirstOrDefault(g => g.Model.IsDefault);
            }

            // With no default group, the first one is taken; for example, groups A and B with
            // neither marked default selects A. An empty list leaves the selection null.
            if (GroupSelectedItem == null && GroupsItemsSource.Any())
            {
                GroupSelectedItem = GroupsItemsSource.FirstOrDefault();
            }
        }

        protected override void ValidSaveButton()
        {
            // Saving needs one of the two lactation choices.
            IsSaveButtonEnabled = SameLactation || NewLactation;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // References are dropped after the base teardown.
            GroupsItemsSource = null;
            GroupSelectedItem = null;
            MetaData = null;
        }
    }
}
