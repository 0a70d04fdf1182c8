/*
 * Backs the cow card's event list. It loads an animal's events and timeline from the data service,
 * wraps each event in an EventWrapperViewModel, and offers the new-event actions the server
 * allows. All calls use the owning CowCardViewModel's EntityId, and GetCowEvents clears and
 * rebuilds CowEvents, the per-date grouping and Timeline on every load. Choosing an action
 * subscribes to a one-shot RefreshMessage before navigating, so the target view can ask for a
 * reload through RefreshEvents. Each wrapper gets this class as its dialog parent and
 * RefreshEvents as its RefreshAction, so its confirm dialogs show here and a delete or stop
 * reloads the list.
 */
namespace ObroMex.Core.ViewModels.Cards.CowCard
{
    using ObroMex.Core.Enums;
    using ObroMex.Core.Interfaces;
    using ObroMex.Core.Messages;
    using ObroMex.Core.Models.Cows;
    using ObroMex.Core.Models.Enums;
    using ObroMex.Core.Models.Events;
    using ObroMex.Core.Models.Infra;
    using ObroMex.Core.Models.Responses;
    using ObroMex.Core.Models.Timeline;
    using ObroMex.Core.Models.Timeline.Wrappers;
    using MvvmCross.Commands;
    using MvvmCross.Plugin.Messenger;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using ObroMex.Core.Helpers;
    using ObroMex.Core.Infra.ExtensionMethods;

    public class CowEventViewModel : BaseViewModel<InitParams>, IViewModelWithDialog
    {
        #region Privates

        /// <summary>
        /// Groups the loaded wrappers by the calendar date of their start time. It is cleared at
        /// the start of each GetCowEvents, so grouping never carries over between loads.
        /// </summary>
        private readonly Dictionary<DateTime, List<EventWrapperViewModel>> _startTimeDic;
        /// <summary>
        /// Non-null only while a RefreshMessage subscription is pending; RegisterRefreshMessage and
        /// OnRefreshMessage use it to keep at most one subscription.
        /// </summary>
        private MvxSubscriptionToken _refreshMessageToken;
        /// <summary>
        /// Owning card; supplies EntityId, EntityName, EntityInfo and IsFinishingEntity for every
        /// data call and navigation made here.
        /// </summary>
        private readonly CowCardViewModel _cowCardViewModel;
        private IDialogViewModel _currentDialogViewModel;
        private ObservableCollection<EventWrapperViewModel> _cowEvents;
        private bool _reloadTimeline;
        private TimelineWrapper _timeline;
        private List<EventActionModel> _eventActionList;
        private ICommand _selectedActionCommand;
        private bool _isActionListOpen;
        private bool _actionListButtonVisible;
        private ICommand _openActionListCommand;

        #endregion Privates
        #region Properties

        public CowEventViewModel(CowCardViewModel cowCardViewModel)
        {
            _cowCardViewModel = cowCardViewModel;
            _startTimeDic = new Dictionary<DateTime, List<EventWrapperViewModel>>();
            CowEvents = new ObservableCollection<EventWrapperViewModel>();
            EventActionList = new List<EventActionModel>();
            ServerAllowedEvents=new List<AvailableEventsModel>();
        }
        public bool FromPresnter { get;  }
        public List<AvailableEventsModel> ServerAllowedEvents { get; private set; }

        public bool IgnoreOpenActionList { get; set; }
        public string AnimalId { get; set; }
        public IDialogViewModel CurrentDialogViewModel
        {
            get => _currentDialogViewModel;
            set { SetProperty(ref _currentDialogViewModel, value); }
        }
        public ObservableCollection<EventWrapperViewModel> CowEvents
        {
            get=>_cowEvents;
            set
            {
                _cowEvents = value;
                RaisePropertyChanged(nameof(CowEvents));
            }
        }
        public bool ReloadData
        {
            get => _reloadTimeline;
            set
            {
                _reloadTimeline = value;
                RaisePropertyChanged(nameof(ReloadData));
            }
        }

        public TimelineWrapper Timeline
        {
            get => _timeline;
            set
            {
                _timeline = value;
                RaisePropertyChanged(nameof(Timeline));
            }
        }

        public List<EventActionModel> EventActionList
        {
            get => _eventActionList;
            set
            {
                _eventActionList = value;
                RaisePropertyChanged(nameof(EventActionList));
            }
        }

        public ICommand SelectedActionCommand => _selectedActionCommand ??
                                                 (_selectedActionCommand =
                                                     new MvxAsyncCommand<EventActionModel>(OnSelectedActionCommand));
        public bool IsActionListOpen
        {
            get => _isActionListOpen;
            set
            {
                _isActionListOpen = value;
                RaisePropertyChanged(nameof(IsActionListOpen));
            }
        }

        public bool ActionListButtonVisible
        {
            get => _actionListButtonVisible;
            set { SetProperty(ref _actionListButtonVisible, value); }
        }
        public ICommand OpenActionListCommand => _openActionListCommand ??
                                                 (_openActionListCommand = new MvxAsyncCommand(OnOpenActionListCommand));
        /// <summary>
        /// Loads allowed events only when opening, then flips the open state. IgnoreOpenActionList
        /// is set to true and not reset in this class, so after one run later calls return at once
        /// until something outside sets it back to false.
        /// </summary>
        private async Task OnOpenActionListCommand()
        {
            try
            {
                if (IgnoreOpenActionList)
                {
                    return;
                }
                IsLoading = true;
                IgnoreOpenActionList = true;
                if (!IsActionListOpen)
                {
                    await SetAllowedEvents();
                }
                IsActionListOpen = !IsActionListOpen;
            }
            finally
            {
                IsLoading = false;
            }
        }

        private bool _isCulled;
        public bool IsCulled {
            get => _isCulled;
            set {
                _isCulled = value;
                RaisePropertyChanged(nameof(IsCulled));
            }
        }

        #endregion Properties

        #region Command Implements

        /// <summary>
        /// An action without a ViewModelType has nowhere to navigate, so it is ignored.
        /// </summary>
        private async Task OnSelectedActionCommand(EventActionModel action)
        {
            if (action?.ViewModelType == null)
            {
                return;
            }
            
            // The action is sent to the target view as JSON, so the entity it acts on is stamped
            // onto it before serializing.
            action.EntityId = _cowCardViewModel.EntityId;
            action.EntityName= _cowCardViewModel.EntityName;
            InitParamsWithType<ClientNavigation> paramAction = new InitParamsWithType<ClientNavigation>
            {
                JsonParams = JsonConvert.SerializeObject(action)
            };
            // Subscribes before navigating so a RefreshMessage published by the target view is not
            // missed.
            RegisterRefreshMessage();
            await AppServices.NavigationService.NavigateToView(
                action.ViewModelType,
                paramAction);
        }

        #endregion Command Implements

        #region Inner Methods

        /// <summary>
        /// Marks IsFirst on the first wrapper seen for each date; later wrappers on that date only
        /// join its list. For example, three events on one day and one on the next give two IsFirst
        /// wrappers, and which one is first follows the order of the loaded list.
        /// </summary>
        private void AddDisplayStartTime(EventWrapperViewModel eventWrapper)
        {
            var date = eventWrapper.EventModel.StartDateTime.Date;
            if (_startTimeDic.ContainsKey(date))
            {
                _startTimeDic[date].Add(eventWrapper);
            }
            else
            {
                eventWrapper.IsFirst = true;
                _startTimeDic.Add(date, new List<EventWrapperViewModel> { eventWrapper });
            }
        }
        /// <summary>
        /// Reload entry point used by wrappers and refresh messages. In the Coexist package the
        /// entity info is fetched first, so the status check in GetCowEvents compares against fresh
        /// data.
        /// </summary>
        public async Task RefreshEvents()
        {
            try
            {
                AppServices.NotifyUserProvider.ShowDone();
                IsLoading = true;
                if (AppServices?.BizModelRepository?.ApplicationPackage == ApplicationPackage.Coexist)
                {
                    await _cowCardViewModel.GetEntityInfo();
                }
                // Passes true so a network error during this load can retry it.
                await GetCowEvents(true);
                ReloadData = true;
            }
            finally
            {
                IsLoading = false;
            }
        }
        

        /// <summary>
        /// The button is hidden first and only shown again after a successful response with at
        /// least one action. View-only users, failed calls and empty results all leave it hidden,
        /// and on failure the previous lists stay.
        /// </summary>
        public async Task SetAllowedEvents()
        {
            ActionListButtonVisible = false;
            if (IsViewOnlyUser)
            {
                return;
            }
            var res = await AppServices.DataService.GetAvailableEvents(_cowCardViewModel.EntityId);
            if (!res.HasError && res.HasData)
            {
                ServerAllowedEvents = res.Data.Result;
                // The helper turns the server's allowed events into action models; a null result
                // becomes an empty list so Any below is safe.
                var l = await EventsHelper.GetAllowedEventAction(ServerAllowedEvents);
                EventActionList = l ?? new List<EventActionModel>();
                ReloadData = true;
                ActionListButtonVisible = EventActionList.Any();
            }
        }
        /// <summary>
        /// First-time load: allowed events before events, no network-error retry registration, and
        /// the action list closed.
        /// </summary>
        public async Task InitEventstData()
        {
            await SetAllowedEvents();
            await GetCowEvents(false);
            ReloadData = true;
            IsActionListOpen = false;
        }

        /// <summary>
        /// On failure the collections stay empty, because they are cleared before fetching.
        /// Exceptions are logged and not rethrown.
        /// </summary>
        public async Task GetCowEvents(bool register=true)
        {
            try
            {
                IsLoading = true;
                if (register)
                {
                    // The retry callback calls GetCowEvents with its default argument, which is
                    // true.
                    RegisterForNetWorkError(() => GetCowEvents());
                }
                _startTimeDic.Clear();
                CowEvents.Clear();
                Timeline= null;
                // The event list and the timeline are fetched at the same time and awaited
                // together.
                var resCowEventTask = AppServices.DataService.GetCowEvents(_cowCardViewModel.EntityId);
                // Finishing animals use the finishing timeline and all others the breeding one. An
                // errored or empty response yields null, which blocks the whole display below.
                var resTimelineTask = Task.Run(async () =>
                {
                    ITimelineResult timelineResult = null;
                    if (_cowCardViewModel.IsFinishingEntity)
                    {
                        var resFinish = await AppServices.DataService.GetAnimalTimelineFinishing(_cowCardViewModel.EntityId);
                        if (resFinish.HasData && !resFinish.HasError)
                        {
                            timelineResult=resFinish.Data;
                        }
                    }
                    else
                    {
                        var resBreeding = await AppServices.DataService.GetAnimalTimelineBreeding(_cowCardViewModel.EntityId);
                        if (resBreeding.HasData && !resBreeding.HasError)
                        {
                          timelineResult=resBreeding.Data;
                        }
                    }
                    return timelineResult;
                });
                await Task.WhenAll(resCowEventTask, resTimelineTask);
                var timelineData = resTimelineTask.Result;
                // Events are shown only when the event call succeeded and a timeline was returned;
                // either failure leaves the list empty.
                if (resCowEventTask.Result.HasData && !resCowEventTask.Result.HasError && timelineData.IsNotNull())
                {
                    List<BaseEventModel> list = await resCowEventTask.Result.Data.GetEventsAsync();
                    // Set once the allowed events have loaded, also for an animal with no events, so the
                    // view decides its new-event button. Once any event is Culling, IsCulled stays true;
                    // it is never reset to false here, even on reload.
                    IsCulled = IsCulled || list.Any(item => item.Type == EventType.Culling);
                    foreach (var item in list)
                    {
                        // Each wrapper starts its own async detail setup in its constructor; it is
                        // not awaited here.
                        var eventWrapper = new EventWrapperViewModel(item,this)
                        {
                            RefreshAction = async () => { await RefreshEvents(); },
                            IsFinishingEvent=_cowCardViewModel.IsFinishingEntity
                        };
                        AddDisplayStartTime(eventWrapper);
                        CowEvents.Add(eventWrapper);
                    }
                    Timeline=TimelineHelper.Instance.GetTimelineWrapper(timelineData);
                    // When the timeline's lactation status differs from the card's entity status,
                    // the cached entity name is written again.
                    if (_cowCardViewModel.EntityInfo != null)
                    {
                        if (Timeline.LactationStatus!=_cowCardViewModel.EntityInfo?.Status)
                        {
                            await AppServices.CacheService.SetEntityName(_cowCardViewModel.EntityId, _cowCardViewModel.EntityInfo.AnimalName, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                if (register)
                {
                    UnRegisterForNetWorkError();
                }
                IsLoading = false;
            }
        }

        #endregion Inner Methods

        #region Override Methods

        /// <summary>
        /// Closes any open dialog and the action list so they are not showing when the view comes
        /// back.
        /// </summary>
        public override void OnNavigateFrom()
        {
            CurrentDialogViewModel = null;
            if (IsActionListOpen)
            {
                IsActionListOpen = false;
            }
            base.OnNavigateFrom();
        }

        private void RegisterRefreshMessage()
        {
            if (_refreshMessageToken != null) { return; }
            _refreshMessageToken = AppServices.MvxMessenger.SubscribeOnMainThread<RefreshMessage>(r => OnRefreshMessage(r.ToRefresh));
        }

        /// <summary>
        /// One-shot handler: the first message ends the subscription whether or not it asks for a
        /// refresh. The null check drops messages that arrive after unsubscribing.
        /// </summary>
        private void OnRefreshMessage(bool toRefresh)
        {
            if (_refreshMessageToken == null) { return; }
            AppServices.MvxMessenger.Unsubscribe<RefreshMessage>(_refreshMessageToken);
            _refreshMessageToken = null;
            if (toRefresh)
            {
                // Fire-and-forget, because the messenger callback is synchronous.
                RefreshEvents().SafeFireAndForget(true, null);
            }
        }

        /// <summary>
        /// Unless FromPresnter is true, the collections are emptied after base teardown.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (FromPresnter)
                return;
            CowEvents.Clear();
            EventActionList.Clear();
        }


        #endregion Override Methods
    }
}
