/*
 * Lists the group routine notes, regular or finishing by IsFinishing, and opens
 * GroupRoutineNoteViewModel to add or edit one. Initialize fetches the notes, turns each into an
 * expandable list wrapper on a background task and replaces Notes with the results in fetched
 * order. Before each navigation a single RefreshMessage subscription is registered; the first
 * message removes it and reloads the list only if its flag is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Notes;
using ObroMex.Core.Models.Wrappers;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.ViewModels.Cards.GroupCard.Notes
{
    public class NotesListViewModel : BaseViewModel<InitParams>
    {
        /// <summary>
        /// Non-null only while a subscription is live; it stops a second subscription from being
        /// added.
        /// </summary>
        private MvxSubscriptionToken _refreshMessageToken;
        
        private ObservableCollection<ExpendableListItemWrapper<GroupRoutineNoteModel>> _notes
            = new ObservableCollection<ExpendableListItemWrapper<GroupRoutineNoteModel>>();
        public ObservableCollection<ExpendableListItemWrapper<GroupRoutineNoteModel>> Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
                RaisePropertyChanged(() => Notes);
            }
        }

        public bool IsFinishing { get; set; }

        private bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                SetProperty(ref _isBusy, value);
            }
        }

        private bool _isAddButtonVisible;
        public bool IsAddButtonVisible
        {
            get
            {
                return _isAddButtonVisible;
            }
            set
            {
                SetProperty(ref _isAddButtonVisible, value);
            }
        }

        private ICommand _addNoteCommand;
        public ICommand AddNoteCommand => _addNoteCommand ??
            (_addNoteCommand = new MvxAsyncCommand(ExecuteAddNoteCommand));

        private ICommand _refreshCommand;
        public ICommand RefreshCommand => _refreshCommand ??
            (_refreshCommand = new MvxAsyncCommand(ExecuteRefreshCommand));

        public override async Task Initialize()
        {
            var result = IsFinishing
                ? await AppServices.DataService.GetNotesListFinishing()
                : await AppServices.DataService.GetNotesList();
            // A null Data yields an empty list instead of a call on null.
            var groupRoutineNotes = result.Data == null ? new List<GroupRoutineNoteModel>() : await result.Data.GetNotesListAsync();

            // On error, Notes keeps its old contents; an empty result empties the list, so deleting
            // the last note leaves none on screen.
            if (result.HasError == false &&
                result.Data != null)
            {
                var tasks = new List<Task<ExpendableListItemWrapper<GroupRoutineNoteModel>>>();
                groupRoutineNotes.ForEach(r=>tasks.Add(ConvertToNoteWrapper(r)));
                // Task.WhenAll returns the wrappers in the order the tasks were added, so the list
                // keeps the fetched note order.
                var results = await Task.WhenAll(tasks);
                Notes = new ObservableCollection<ExpendableListItemWrapper<GroupRoutineNoteModel>>(results);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            AppServices.ApplicationProvider.HideKeyBoard();
        }

        /// <summary>
        /// The title is the start time as month name, day, year and hour:minute. A note can expand
        /// only with more than 5 groups, e.g. 6 groups expand and 5 do not. Both texts hold the
        /// comma-joined group names, or the Group_Notes text when there are none.
        /// </summary>
        private Task<ExpendableListItemWrapper<GroupRoutineNoteModel>> ConvertToNoteWrapper(GroupRoutineNoteModel model)
        {
            return Task.Run(() => {
                var wrap = new ExpendableListItemWrapper<GroupRoutineNoteModel>(ExecuteNoteClickCommand)
                {
                    Item = model,
                    LeftIcon = "note",
                    ExternalTitle = model.StartDateTime.ToString("MMMM dd, yyy | HH:mm"),
                    CanExpand = model.Groups != null && model.Groups.Count > 5
                };
                if (model.Groups == null || !model.Groups.Any())
                {
                    wrap.LongText = wrap.ShortText = TextSource["Group_Notes"];
                }
                else
                {
                    wrap.LongText = wrap.ShortText = string.Join(", ", model.Groups.Select(g => g.Name));
                }

                wrap.Name = model.Name;
                return wrap;
            });
        }
        /// <summary>
        /// IsBusy stays true while the full reload runs.
        /// </summary>
        private async Task ExecuteRefreshCommand()
        {
            IsBusy = true;
            await Initialize();
            IsBusy = false;
        }

        /// <summary>
        /// Sending no Paramater puts the note screen into new mode; the flag passes IsFinishing on.
        /// </summary>
        private async Task ExecuteAddNoteCommand()
        {
            RegisterRefreshMessage();

            var navParam = new InitParamsWithType<GroupRoutineNoteModel>
            {
                BooleanValue = IsFinishing
            };
            await AppServices.NavigationService
               .NavigateToView<GroupRoutineNoteViewModel, InitParamsWithType<GroupRoutineNoteModel>>(navParam);
        }

        /// <summary>
        /// Passing the clicked note opens the note screen in edit mode for it.
        /// </summary>
        private async Task ExecuteNoteClickCommand(GroupRoutineNoteModel model)
        {
            RegisterRefreshMessage();
            var navParam = new InitParamsWithType<GroupRoutineNoteModel>
            {
                BooleanValue = IsFinishing,
                Paramater = model
            };
            await AppServices.NavigationService
               .NavigateToView<GroupRoutineNoteViewModel, InitParamsWithType<GroupRoutineNoteModel>>(navParam);
        }

        private void UnregisterRefershMessage()
        {
            if (_refreshMessageToken == null)
            {
                return;
            }
            AppServices.MvxMessenger.Unsubscribe<RefreshMessage>(_refreshMessageToken);
            _refreshMessageToken = null;
        }

        /// <summary>
        /// Subscribes on the main thread so the reload and its Notes update run there; an existing
        /// token means a subscription is already live.
        /// </summary>
        private void RegisterRefreshMessage()
        {
            if (_refreshMessageToken != null)
            {
                return;
            }
            _refreshMessageToken = AppServices.MvxMessenger
                .SubscribeOnMainThread<RefreshMessage>(async r => await OnRefreshMessage(r.ToRefresh));
        }

        /// <summary>
        /// Unsubscribing first makes each subscription handle only one message; the next navigation
        /// registers a fresh one.
        /// </summary>
        private async Task OnRefreshMessage(bool toRefresh)
        {
            UnregisterRefershMessage();
            if (toRefresh)
            {
                await Initialize();
            }
        }
    }
}
