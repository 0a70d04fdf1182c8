/*
 * Drives the screen that creates, edits or deletes one group routine note through the data
 * service. Initialize loads name suggestions and allowed groups, picks new or edit mode, then
 * fills the name, date and time fields; each change to those fields reruns ValidateSave, which
 * decides whether Apply is offered. Save, create and delete call the regular or finishing
 * data-service variant according to the navigation flag, and on success close through OnClose,
 * which first publishes a RefreshMessage carrying _needRefresh so the notes list can reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Notes;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.WorkingList.Wrappers;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.Cards.GroupCard.Notes
{
    public class GroupRoutineNoteViewModel : BaseViewModel<InitParamsWithType<GroupRoutineNoteModel>>
    {
        /// <summary>
        /// Sent with the RefreshMessage on close; set true only after a successful save or delete,
        /// so a plain close tells the list not to reload.
        /// </summary>
        private bool _needRefresh;
        /// <summary>
        /// Copied from the navigation flag in Initialize; chooses the finishing variant of the
        /// save, create and delete calls.
        /// </summary>
        private bool _isFinishing;
        private DeleteDialogViewModel _deleteDialogViewModel;
        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get { return _deleteDialogViewModel; }
            set { SetProperty(ref _deleteDialogViewModel, value); }
        }

        public GroupRoutineNoteMetadata GroupRoutineNoteMetadata { get; set; }

        /// <summary>
        /// In new mode it is replaced by an empty model; saves never change it and build a fresh
        /// model from the form instead.
        /// </summary>
        public GroupRoutineNoteModel GroupRoutineNote { get; set; }
        private GroupRoutineNotesAddGroupsViewModel _groupRoutineNotesAddGroupsViewModel;
        public GroupRoutineNotesAddGroupsViewModel GroupRoutineNotesAddGroupsViewModel

        {
            get
            {
                return _groupRoutineNotesAddGroupsViewModel;
            }
            set
            {
                SetProperty(ref _groupRoutineNotesAddGroupsViewModel, value);
            }
        }
        /// <summary>
        /// Its Text is the name that gets saved, and its events rerun ValidateSave. OnDestroy sets
        /// it to null, so nothing may use it after the view is destroyed.
        /// </summary>
        private AutoCompleteSearchModel<SelectableItemModel> _infoSearch;
        public AutoCompleteSearchModel<SelectableItemModel> InfoSearch
        {
            get
            {
                return _infoSearch;
            }
            set
            {
                _infoSearch = value;
                RaisePropertyChanged(() => InfoSearch);
            }
        }

        private ViewMode _viewMode;
        public ViewMode ViewMode
        {
            get { return _viewMode; }
            private set { SetProperty(ref _viewMode, value); }
        }

        private int? _id;
        public int? Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        private TimeSpan? _startTime;
        public TimeSpan? StartTime
        {
            get { return _startTime; }
            set { SetProperty(ref _startTime, value); ValidateSave(); }
        }

        private DateTime? _startDate;
        public DateTime? StartDate
        {
            get { return _startDate; }
            set { SetProperty(ref _startDate, value); ValidateSave(); }
        }

        /// <summary>
        /// Pattern from RegexHelper for a length limit of 50, used by InfoSearch.ValidateText to
        /// accept or reject the typed name.
        /// </summary>
        private readonly string _pattern = RegexHelper.GetLengthRestrictionRegexExpression(50);

        private bool _showApply;
        public bool ShowApply
        {
            get { return _showApply; }
            set { SetProperty(ref _showApply, value); }
        }

        private bool _showDeleteButton;
        public bool ShowDeleteButton
        {
            get { return _showDeleteButton; }
            set { SetProperty(ref _showDeleteButton, value); }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }

            set
            {
                SetProperty(ref _errorMessage, value);
            }
        }


        /// <summary>
        /// InfoSearch is created here so it exists before InitSuggestionsList resets it and before
        /// any date or time setter calls ValidateSave.
        /// </summary>
        public GroupRoutineNoteViewModel()
        {
            InfoSearch = new AutoCompleteSearchModel<SelectableItemModel>(false);
        }

        private ICommand _removeCommand;
        public ICommand RemoveCommand => _removeCommand ??
            (_removeCommand = new MvxCommand(OnRemove));

        private ICommand _closeCommand;
        public ICommand CloseCommand => _closeCommand ??
            (_closeCommand = new MvxAsyncCommand(OnClose));

        private ICommand _applyCommand;
        public ICommand ApplyCommand => _applyCommand ??
            (_applyCommand = new MvxAsyncCommand(OnApply));

        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;

                // BooleanValue selects the finishing metadata. A failed load shows the error and
                // returns before the mode, note or groups are set.
                var metadataResult = NavigationParameter.BooleanValue
                    ? await AppServices.DataService.GetGroupRoutineNoteMetaDataFinishing()
                    : await AppServices.DataService.GetGroupRoutineNoteMetaData();
                if (metadataResult.HasError)
                {
                    ErrorMessage = ErrorHelper.SetError(metadataResult.ErrorMessage);
                    return;
                }

                var groupsResult = await AppServices.DataService.GetSearchEntities();
                if (groupsResult.HasError)
                {
                    ErrorMessage = ErrorHelper.SetError(groupsResult.ErrorMessage);
                    return;
                }
                var groupsMetadata = groupsResult.Data.Result
                    .Where(i => i.EntityType == EntityTypes.Group)
                    .ToList();

                _isFinishing = NavigationParameter.BooleanValue;
                // A note handed on from the list is edited; none makes a new one.
                GroupRoutineNote = NavigationParameter.Paramater;
                ViewMode = GroupRoutineNote == null ? ViewMode.New : ViewMode.Edit;
                GroupRoutineNoteMetadata = metadataResult.Data;
                // The suggestions are wired up before the note is built, because
                // InitSuggestionsList resets InfoSearch; in edit mode the note's name is then
                // loaded into it.
                InitSuggestionsList(GroupRoutineNoteMetadata.Names);
                await InitNote(groupsMetadata, GroupRoutineNoteMetadata.Groups);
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

        /// <summary>
        /// Apply shows only when the user may edit and a date, a time and a non-empty name are all
        /// present; clearing the name hides it again through the TextChanged handler.
        /// </summary>
        public void ValidateSave()
        {
            ShowApply = !IsViewOnlyUser &&
                StartDate.HasValue &&
                StartTime.HasValue &&
                InfoSearch.Text.IsNotNullOrEmpty();
        }

        /// <summary>
        /// Handlers are detached before disposing so the search model keeps no reference back to
        /// this view model.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            if (InfoSearch != null)
            {
                InfoSearch.SelectedItemChanged -= InfoSearch_SelectedItemChanged;
                InfoSearch.TextChanged -= InfoSearch_TextChanged;
                InfoSearch.Dispose();
                InfoSearch = null;
            }
        }

        /// <summary>
        /// NotesListViewModel subscribes to this message before opening the note and reloads only
        /// when the flag is true.
        /// </summary>
        protected virtual void RaiseRefreshMessage()
        {
            AppServices.MvxMessenger.Publish(new RefreshMessage(this, _needRefresh));
        }

        /// <summary>
        /// New mode starts from today at the current time of day; edit mode splits StartDateTime
        /// into date and time, which GetGroupRoutineNoteModel adds back together. Either way the
        /// groups child view model is rebuilt with all groups plus the whitelist.
        /// </summary>
        private async Task InitNote(List<SearchEntity> groupsMetadata,List<LightGroupModel> groupWhiteList)
        {
            switch (ViewMode)
            {
                case ViewMode.New:
                    GroupRoutineNote = new GroupRoutineNoteModel();
                    Title = TextSource["GroupRoutineNote_NewNoteTitle"];
                    ShowDeleteButton = false;
                    GroupRoutineNote = new GroupRoutineNoteModel();
                    StartDate = DateTime.Today;
                    StartTime = DateTime.Now.TimeOfDay;
                    break;
                case ViewMode.Edit:
                    Title = TextSource["GroupRoutineNote_EditNoteTitle"];
                    ShowDeleteButton = true;
                    Id = GroupRoutineNote.Id;
                    InfoSearch.Text = GroupRoutineNote.Name;
                    StartDate = GroupRoutineNote.StartDateTime.Date;
                    StartTime = GroupRoutineNote.StartDateTime.TimeOfDay;
                    break;
            }
            GroupRoutineNotesAddGroupsViewModel = new GroupRoutineNotesAddGroupsViewModel(this);

            await GroupRoutineNotesAddGroupsViewModel.SetGroups(groupsMetadata,groupWhiteList);
        }
        

        /// <summary>
        /// Reset clears the search model first; each handler is removed before it is added, so
        /// repeated calls attach it only once. Suggestions are built from each item's Value.
        /// </summary>
        private void InitSuggestionsList(List<SelectableItemModel> items)
        {
            InfoSearch.Reset();
            // An empty name passes this check; ValidateSave keeps Apply hidden until text is
            // entered.
            InfoSearch.ValidateText = (s) => string.IsNullOrEmpty(s) || Regex.IsMatch(s, _pattern);
            InfoSearch.TextChanged -= InfoSearch_TextChanged;
            InfoSearch.TextChanged += InfoSearch_TextChanged;
            InfoSearch.SelectedItemChanged -= InfoSearch_SelectedItemChanged;
            InfoSearch.SelectedItemChanged += InfoSearch_SelectedItemChanged;
            InfoSearch.SuggestionsList = SearchHelper.GetSearchSuggestions(items, s => s.Value);
            ValidateSave();
        }

        private void InfoSearch_TextChanged(string obj)
        {
            ValidateSave();
        }

        /// <summary>
        /// Picking a suggestion hides the keyboard; a null item, as when the selection is cleared,
        /// only rechecks Apply.
        /// </summary>
        private void InfoSearch_SelectedItemChanged(SelectItemModel<SelectableItemModel> item)
        {
            ValidateSave();
            if (item != null)
            {
                AppServices.ApplicationProvider.HideKeyBoard();
            }
        }

        /// <summary>
        /// The dialog gets the note's Id, or 0 when there is none, and DeleteGroupNote as its
        /// action; the delete button is shown only in edit mode, where Id comes from the note.
        /// </summary>
        private void OnRemove()
        {
            DeleteDialogViewModel = new DeleteDialogViewModel(
                   TextSource["GroupRoutineNote_DeleteNoteHeader"],
                   TextSource["GroupRoutineNote_Paragraph1"],
                   Id.GetValueOrDefault(),
                   DeleteGroupNote
                   );
        }

        /// <summary>
        /// Clears any earlier error, then on success closes with _needRefresh true so the list
        /// reloads. On failure the view stays open, and an error without a message shows nothing.
        /// </summary>
        private async Task DeleteGroupNote(int ledTaskId)
        {
            try
            {
                IsLoading = true;
                ErrorMessage = string.Empty;

                var response = _isFinishing
                    ? await AppServices.DataService.RemoveGroupRoutineNoteFinishing(ledTaskId)
                    : await AppServices.DataService.RemoveGroupRoutineNote(ledTaskId);

                if (response.HasError)
                {
                    _needRefresh = false;
                    if (!string.IsNullOrEmpty(response.ErrorMessage))
                    {
                        ErrorMessage = ErrorHelper.SetError(response.ErrorMessage);
                        return;
                    }
                }
                else
                {
                    _needRefresh = true;
                    await OnClose();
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

        /// <summary>
        /// Publishing before closing lets the list receive the message; a close from CloseCommand
        /// sends false unless a save or delete already succeeded.
        /// </summary>
        private async Task OnClose()
        {
            RaiseRefreshMessage();
            await AppServices.NavigationService.CloseViewModel(this);
        }

        /// <summary>
        /// Edit updates the note and New creates one; any other mode returns early, and finally
        /// still clears IsLoading. On failure the error is shown and the form stays open.
        /// </summary>
        private async Task OnApply()
        {
            IsLoading = true;

            try
            {
                WebResult<GroupRoutineNoteModel> saveResponse;
                switch (ViewMode)
                {
                    case ViewMode.New:
                        saveResponse = await CreateNewGroupRoutineNote();
                        break;
                    case ViewMode.Edit:
                        saveResponse = await SaveGroupRoutineNote();
                        break;
                    default:
                        return;
                }

                if (saveResponse.HasError == false)
                {
                    AppServices.ApplicationProvider.HideKeyBoard();
                    _needRefresh = true;
                    await OnClose();
                    return;
                }
                ErrorMessage = ErrorHelper.SetError(saveResponse.ErrorMessage);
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

        private async Task<WebResult<GroupRoutineNoteModel>> SaveGroupRoutineNote()
        {
            var model = GetGroupRoutineNoteModel();
            
            return _isFinishing
                ? await AppServices.DataService.SaveGroupRoutineNoteFinishing(model)
                : await AppServices.DataService.SaveGroupRoutineNote(model);
        }

        private async Task<WebResult<GroupRoutineNoteModel>> CreateNewGroupRoutineNote()
        {
            var model = GetGroupRoutineNoteModel();

            return _isFinishing 
                ? await AppServices.DataService.CreateGroupRoutineNoteFinishing(model) 
                : await AppServices.DataService.CreateGroupRoutineNote(model);
        }

        /// <summary>
        /// StartDateTime is the date plus the time of day, e.g. a date at midnight plus 14:30 gives
        /// that day at 14:30; a missing part counts as its default. GroupIds follows the child view
        /// model's current group items in order.
        /// </summary>
        private GroupRoutineNoteModel GetGroupRoutineNoteModel()
        {
            return new GroupRoutineNoteModel
            {
                Id = Id,
                Name = InfoSearch.Text,
                StartDateTime = StartDate.GetValueOrDefault() + StartTime.GetValueOrDefault(),
                GroupIds = GroupRoutineNotesAddGroupsViewModel.GroupsItems.Select(i=>i.Group.Id).ToList()
            };
        }
    }
}
