/*
 * Drives the screen that creates or edits one group routine event, and can delete an existing one.
 * Initialize reads the navigation pair. A null wrapper means a new event; otherwise the wrapped
 * event prefills the time and type, and the metadata supplies the event types and groups on offer.
 * Groups picked in the autocomplete are appended to GroupItems, and the suggestions are rebuilt
 * from the metadata minus the listed groups, so each group is offered once. OnApply packs type,
 * time and group ids into a ModifyGroupRoutineEvent and sends it to the create or edit call chosen
 * by the view mode, closing the screen on success.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.GroupEvents;
using ObroMex.Core.Models.GroupEvents.Wrappers;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.Wrappers;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using MvvmCross.Commands;

#endregion

namespace ObroMex.Core.ViewModels.GroupRoutineEvents
{
    /// <summary>
    /// The navigation parameter pairs the wrapper being edited (null for a new event) with the
    /// metadata that lists the selectable event types and groups.
    /// </summary>
    public class GroupRoutineEventsCreateViewModel : BaseViewModel<(GroupRutineEventWrapper GroupMapType, GroupRoutineEventsMetadata Matadata)>, IHandleActionHeader
    {
        #region Properties

        /// <summary>
        /// Recomputed on every read; the setters of EventTypeSelectedItem and SelectedTime raise
        /// its change notification, so the apply button follows both inputs.
        /// </summary>
        public bool ShowApply => ValidOnApplyCommand();

        /// <summary>
        /// Set once in Initialize and read by OnApply to choose between the create and edit
        /// requests.
        /// </summary>
        private ViewMode _viewMode;

        /// <summary>
        /// A fresh GroupRoutineEvent for a new item, otherwise the event taken from the wrapper;
        /// its Id is the target of edit and delete.
        /// </summary>
        private GroupRoutineEvent _model;
        private GroupRoutineEventsMetadata _metadateModel;
        private string _errorMessage;
        public string ErrorMessage { get => _errorMessage; set => SetProperty(ref _errorMessage, value); }

        private bool _isNewItem;

        public bool IsNewItem
        {
            get => _isNewItem;
            set
            {
                SetProperty(ref _isNewItem, value);
                // ShowDeleteButton is derived from IsNewItem, so it must be re-raised here or the
                // view would keep the old visibility.
                RaisePropertyChanged(nameof(ShowDeleteButton));
            }
        }

        /// <summary>
        /// Delete is offered only for existing events and only to users who are not view-only.
        /// </summary>
        public bool ShowDeleteButton => !IsNewItem && !IsViewOnlyUser;

        /// <summary>
        /// Stays null until OnDelete builds it with DeleteGroupEvent as its callback.
        /// </summary>
        private DeleteDialogViewModel _deleteDialogViewModel;

        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get => _deleteDialogViewModel;
            set => SetProperty(ref _deleteDialogViewModel, value);
        }

        private SelectItemModel<GroupRoutineEventType> _eventTypeSelectedItem;

        public SelectItemModel<GroupRoutineEventType> EventTypeSelectedItem
        {
            get => _eventTypeSelectedItem;
            set
            {
                SetProperty(ref _eventTypeSelectedItem, value);
                RaisePropertyChanged(() => ShowApply);
            }
        }

        private AutoCompleteSearchModel<LightGroupModel> _groupIdAutoCompleteSearchModel;

        public AutoCompleteSearchModel<LightGroupModel> GroupIdAutoCompleteSearchModel
        {
            get => _groupIdAutoCompleteSearchModel;
            set => SetProperty(ref _groupIdAutoCompleteSearchModel, value);
        }

        /// <summary>
        /// Groups attached to the event, each wrapper holding a reference back to this view model;
        /// GetSuggestionsListFilter reads it to hide groups already chosen.
        /// </summary>
        private ObservableCollection<GroupItemWrapper<GroupRoutineEventsCreateViewModel>> _groupItems;

        public ObservableCollection<GroupItemWrapper<GroupRoutineEventsCreateViewModel>> GroupItems
        {
            get => _groupItems;
            set => SetProperty(ref _groupItems, value);
        }

        private ObservableCollection<SelectItemModel<GroupRoutineEventType>> _eventTypesItemsSource;

        public ObservableCollection<SelectItemModel<GroupRoutineEventType>> EventTypesItemsSource
        {
            get => _eventTypesItemsSource;
            set => SetProperty(ref _eventTypesItemsSource, value);
        }

        private TimeSpan? _selectedTime;

        public TimeSpan? SelectedTime
        {
            get => _selectedTime;
            set
            {
                SetProperty(ref _selectedTime, value);
                RaisePropertyChanged(() => ShowApply);
            }
        }

        private ICommand _closeCommand;

        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new MvxAsyncCommand(async () => { await AppServices.NavigationService.CloseViewModel(this); }));

        private ICommand _applyCommand;

        public ICommand ApplyCommand => _applyCommand ?? (_applyCommand = new MvxAsyncCommand(OnApply));

        private ICommand _deleteCommand;

        public ICommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new MvxCommand(OnDelete));

        private ICommand _removeGroupCommand;

        /// <summary>
        /// Bound per row with the GroupItem to drop; removal is by Id in OnRemoveGroup.
        /// </summary>
        public ICommand RemoveGroupCommand => _removeGroupCommand ?? (_removeGroupCommand = new MvxCommand<GroupItem>(OnRemoveGroup));

        #endregion

        #region Overrides


        /// <summary>
        /// Base initialization runs first so NavigationParameter and TextSource are ready before
        /// the tuple is unpacked.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            var item = NavigationParameter.GroupMapType;
            _metadateModel = NavigationParameter.Matadata;

            if (item == null)
            {
                _viewMode = ViewMode.New;

                Title = TextSource["GroupRouitneEvent_NewTitle"];

                _model = new GroupRoutineEvent();

                IsNewItem = true;
            }
            else
            {
                _viewMode = ViewMode.Edit;

                Title = TextSource["GroupRouitneEvent_EditTitle"];

                _model = item.GroupRoutine;

                // Only edit mode prefills the time; a new item keeps SelectedTime null, so
                // ShowApply stays false until the user picks one.
                SelectedTime = _model.StartTime;
            }


            // Without metadata neither picker is built, leaving EventTypesItemsSource, GroupItems
            // and GroupIdAutoCompleteSearchModel null.
            if (_metadateModel != null)
            {
                InitEventTypes(_metadateModel.EventTypes, _model?.EventType);
                InitEffectiveGroups(_metadateModel.Groups, _model?.Groups);
            }
        }

        #endregion


        #region Private


        /// <summary>
        /// Builds the type picker: each type is captioned through the text key
        /// Enums_GroupRoutineEventType_&lt;value&gt;, then a None placeholder is inserted at index
        /// 0. With a given type, the item whose Model equals it is selected, or null if none
        /// matches. Without one, the placeholder at index 0 is selected, and ValidOnApplyCommand
        /// rejects it.
        /// </summary>
        private void InitEventTypes(List<GroupRoutineEventType> eventTypes, GroupRoutineEventType? selectedGroupRoutine)
        {
            eventTypes = eventTypes ?? new List<GroupRoutineEventType>();

            var eventTypeItemSource = SearchHelper.GetSelectItemsSource(eventTypes,
                r => TextSource[$"Enums_{nameof(GroupRoutineEventType)}_{r}"]);

            eventTypeItemSource.Insert(0, new SelectItemModel<GroupRoutineEventType>()
            {
                Model = GroupRoutineEventType.None,
                Caption = $"{TextSource["EnterEvent"]}..."
            });

            EventTypesItemsSource = new ObservableCollection<SelectItemModel<GroupRoutineEventType>>(eventTypeItemSource);

            if (selectedGroupRoutine.HasValue)
            {
                EventTypeSelectedItem = EventTypesItemsSource.FirstOrDefault(p =>
                    p.Model == selectedGroupRoutine.Value);
            }
            else
            {
                EventTypeSelectedItem = EventTypesItemsSource.FirstOrDefault();
            }
        }

        /// <summary>
        /// Seeds GroupItems from the event's current groups, each deletable, then creates a
        /// starts-with autocomplete over the metadata groups. GroupItems must be assigned before
        /// GetSuggestionsListFilter runs, because the filter reads it.
        /// </summary>
        private void InitEffectiveGroups(List<LightGroupModel> groups, List<LightGroupModel> selectedGroups)
        {
            groups = groups ?? new List<LightGroupModel>();

            var groupItems = new ObservableCollection<GroupItemWrapper<GroupRoutineEventsCreateViewModel>>();

            if (selectedGroups.IsNotNullOrEmpty())
            {
                foreach (var item in selectedGroups)
                {
                    var groupItem = new GroupItem()
                    {
                        Id = item.Id,
                        Name = item.Name,
                        EnableDelete = true
                    };

                    groupItems.Add(new GroupItemWrapper<GroupRoutineEventsCreateViewModel>(groupItem, this));
                }
            }

            GroupItems = groupItems;

            GroupIdAutoCompleteSearchModel = new AutoCompleteSearchModel<LightGroupModel>(false)
            {
                Mode = SearchMode.StartWith,
                SuggestionsList = GetSuggestionsListFilter(groups)
            };

            // On each pick the group is appended, the suggestions are rebuilt from the full
            // metadata list so the picked group drops out, the search model is reset and the
            // keyboard is hidden; a null item is ignored.
            GroupIdAutoCompleteSearchModel.SelectedItemChanged += (item) =>
            {
                if (item != null)
                {
                    var groupItem = new GroupItem()
                    {
                        Id = item.Model.Id,
                        Name = item.Model.Name,
                        EnableDelete = true
                    };

                    GroupItems.Add(new GroupItemWrapper<GroupRoutineEventsCreateViewModel>(groupItem, this));

                    GroupIdAutoCompleteSearchModel.SuggestionsList = GetSuggestionsListFilter(_metadateModel.Groups);

                    GroupIdAutoCompleteSearchModel.Reset();

                    AppServices.ApplicationProvider.HideKeyBoard();
                }
            };
        }

        /// <summary>
        /// Null input gives an empty suggestion list. Example: metadata groups A, B, C with B
        /// already in GroupItems yields suggestions A and C, captioned by Name.
        /// </summary>
        private List<SelectItemModel<LightGroupModel>> GetSuggestionsListFilter(IEnumerable<LightGroupModel> models)
        {
            var list = models?.ToList();

            if (list == null)
            {
                list = new List<LightGroupModel>();
            }

            // Matching is by Id; this is a deferred query, so it is evaluated against GroupItems
            // as they stand when Except enumerates it.
            var itemsToRemove = list.Where(s => GroupItems.Any(grp => grp.Group.Id == s.Id));

            return SearchHelper.GetSearchSuggestions(list.Except(itemsToRemove), s => s.Name);
        }

        #endregion

        #region Not Public

        /// <summary>
        /// Apply is valid only with a real event type chosen and a time set; a null selection fails
        /// the type check.
        /// </summary>
        private bool ValidOnApplyCommand()
        {
            if (EventTypeSelectedItem == null || EventTypeSelectedItem.Model == GroupRoutineEventType.None)
            {
                return false;
            }

            if (!SelectedTime.HasValue)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Assumes the checks in ValidOnApplyCommand hold, since EventTypeSelectedItem is read
        /// without a null check. GroupIds lists the ids of GroupItems in display order.
        /// </summary>
        private async Task OnApply()
        {
            try
            {
                IsLoading = true;

                var modifyModel = new ModifyGroupRoutineEvent
                {
                    EventType = EventTypeSelectedItem.Model,
                    StartTime = SelectedTime.GetValueOrDefault(),
                    GroupIds = GroupItems?.Select(g => g.Group.Id)?.ToList()
                };

                WebResult<SingleErrorResultModel> result;

                // Any view mode other than New or Edit returns without sending a request; the
                // finally block still clears IsLoading.
                switch (_viewMode)
                {
                    case ViewMode.New:
                        result = await AppServices.DataService.CreateGroupRoutineEventBreeding(modifyModel);
                        break;
                    case ViewMode.Edit:
                        result = await AppServices.DataService.EditGroupRoutineEventBreeding(_model.Id, modifyModel);
                        break;
                    default:
                        return;
                }

                // An error result sets ErrorMessage only when it carries a message, and the text
                // shown is translated from result.Data.Key rather than taken from that message.
                if (result.HasError)
                {
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        ErrorMessage = ErrorHelper.GetErrorTypeTranslation(result.Data.Key);
                    }
                }
                else
                {
                    await AppServices.NavigationService.CloseViewModel(this);
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Builds a new collection without every item of that Id, so duplicates of the group go
        /// too. Assigning it raises a change for the whole list rather than a removal. The
        /// suggestions are then rebuilt so the removed group is offered again.
        /// </summary>
        private void OnRemoveGroup(GroupItem group)
        {
            var groups = GroupItems.Where(a => a.Group.Id != group.Id);
            
            GroupItems = new ObservableCollection<GroupItemWrapper<GroupRoutineEventsCreateViewModel>>(groups);

            GroupIdAutoCompleteSearchModel.SuggestionsList = GetSuggestionsListFilter(_metadateModel.Groups);

            GroupIdAutoCompleteSearchModel.Reset();
        }

        /// <summary>
        /// Only prepares the confirmation dialog; nothing is deleted until the dialog invokes
        /// DeleteGroupEvent with the event Id.
        /// </summary>
        private void OnDelete()
        {
            DeleteDialogViewModel = new DeleteDialogViewModel(
                TextSource["GroupRoutineEvent_DeleteEventHeader"],
                TextSource["GroupRoutineEvent_Paragraph1"],
                _model.Id,
                DeleteGroupEvent, true);
        }

        /// <summary>
        /// Deletes the event identified by _model.Id. ErrorMessage is cleared first so a message
        /// from an earlier attempt does not linger. Success closes the screen, exceptions are
        /// logged rather than rethrown, and IsLoading is reset in every case.
        /// </summary>
        private async Task DeleteGroupEvent(int arg)
        {
            try
            {
                IsLoading = true;

                ErrorMessage = string.Empty;

                var result = await AppServices.DataService.DeleteGroupRoutineEventBreeding(_model.Id);

                if (result.HasError)
                {
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        ErrorMessage = ErrorHelper.GetErrorTypeTranslation(result.Data.Key);
                    }
                }
                else
                {
                    await AppServices.NavigationService.CloseViewModel(this);
                }
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        #endregion
    }
}
