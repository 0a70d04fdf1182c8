/*
 * Turns one event model into a display row for the cow event list. At construction it picks an
 * icon and starts Initialize, which reads the event's properties by reflection and fills the
 * default key/value pair, the detail rows, dates and title off the calling thread. Delete, edit
 * and stop act on the server or navigate away, then call RefreshAction, which the parent list sets
 * to its reload. Delete asks for confirmation through the parent dialog host, and edit subscribes
 * to a one-shot RefreshMessage before navigating so the edit screen can ask for a reload.
 */
namespace ObroMex.Core.ViewModels.Cards.CowCard
{
    using ObroMex.Core.ViewModels.General;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using ObroMex.Core.Helpers;
    using ObroMex.Core.Infra.Attributes;
    using ObroMex.Core.Interfaces;
    using ObroMex.Core.Messages;
    using ObroMex.Core.Models.Cows;
    using ObroMex.Core.Models.Enums;
    using ObroMex.Core.Models.Events;
    using ObroMex.Core.Models.Events.NonLactation;
    using ObroMex.Core.Models.Infra;
    using ObroMex.Core.ViewModels.EventActions;
    using ObroMex.Core.Enums;
    using ObroMex.Core.Infra.ExtensionMethods;
    using MvvmCross.Commands;
    using MvvmCross.Plugin.Messenger;
    using Newtonsoft.Json;
    using System;

    public sealed class EventWrapperViewModel : BaseViewModel<InitParams>
    {
        #region Privates

        /// <summary>
        /// Parent that shows dialogs; OnDeleteCommand places its confirm dialog in the parent's
        /// CurrentDialogViewModel.
        /// </summary>
        private readonly IViewModelWithDialog _dialogParent;
        private MvxSubscriptionToken _refreshMessageToken;
        private EventType _modelType;
        private string _startDate;
        private string _reportingDateTime;
        private BaseEventModel _eventModel;
        private List<EventDetailsItem> _eventDetails;
        private string _updateName;
        private bool _isDetailsExpended;
        private int _trianglePosition;
        private ICommand _deleteCommand;
        private ICommand _editCommand;
        private ICommand _stopCommand;
        private int _cowId;
        private string _defaultDispalyKey;
        private string _defaultDispalyValue;
        private string _iconName;
        private bool _isFirst;
        private bool _canExpend;
        #endregion Privates

        #region Properties
        public EventType ModelType
        {
            get => _modelType;
            set { SetProperty(ref _modelType, value); }
        }
        public string StartDate 
        { 
            get => _startDate;
            set { SetProperty(ref _startDate, value); } 
        }
        public string ReportingDateTime
        {
            get => _reportingDateTime;
            set { SetProperty(ref _reportingDateTime, value); }
        }
        /// <summary>
        /// Changing the model also notifies VisibleButtonsCount, because the count reads Deletable,
        /// Editable and IsActive from it.
        /// </summary>
        public  BaseEventModel EventModel
        {
            get => _eventModel;
            set
            {
                _eventModel = value;
                RaisePropertyChanged(nameof(EventModel));
                RaisePropertyChanged(nameof(VisibleButtonsCount));
            }
        }
        public List<EventDetailsItem> EventDetails
        {
            get => _eventDetails;
            set
            {
                _eventDetails = value;
                RaisePropertyChanged(nameof(EventDetails));
            }
        }
        public string UpDateName
        {
            get => _updateName;
            set
            {
                _updateName = value;
                RaisePropertyChanged(nameof(UpDateName));
            }
        }
        /// <summary>
        /// Expanding sends an analytics event with the event type. It reads EventModel, so the
        /// model must be set before this is set to true.
        /// </summary>
        public bool IsDetailsExpended
        {
            get => _isDetailsExpended;
            set
            {
                _isDetailsExpended = value;
                RaisePropertyChanged(nameof(IsDetailsExpended));
                if (_isDetailsExpended)
                {
                    AppServices.AnalyticBizModelProvider.TrackEvent("event_more_info", EventModel.Type.ToString(), IsFinishingEvent);
                }
            }
        }
        public int TrianglePosition
        {
            get => _trianglePosition;
            set
            {
                _trianglePosition = value;
                RaisePropertyChanged(nameof(TrianglePosition));
            }
        }

        /// <summary>
        /// Counts the action buttons the row shows: delete, stop (only for an active do-not-breed
        /// event) and edit. For example, a deletable, non-editable, active do-not-breed event gives
        /// 2, so ButtonSeparatorVisible is true and ButtonSeparator2Visible is false.
        /// </summary>
        public int VisibleButtonsCount
        {
            get
            {
                var res = 0;
                if (EventModel.Deletable) { res++; }
                if (IsActive) { res++; }
                if (EventModel.Editable) { res++; }
                return res;
            }
        }
        public bool ButtonSeparatorVisible => VisibleButtonsCount > 1;
        public bool ButtonSeparator2Visible => VisibleButtonsCount > 2;

        public ICommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new MvxCommand(OnDeleteCommand));
        public ICommand EditCommand => _editCommand ?? (_editCommand = new MvxAsyncCommand(OnEditCommand));
        public ICommand StopCommand => _stopCommand ?? (_stopCommand = new MvxAsyncCommand(OnStopCommand));
        public int CowId
        {
            get => _cowId;
            set
            {
                _cowId = value;
                RaisePropertyChanged(nameof(CowId));
            }
        }
        public string DefaultDispalyKey
        {
            get => _defaultDispalyKey;
            set { SetProperty(ref _defaultDispalyKey, value); }
        }
        public string DefaultDispalyValue
        {
            get => _defaultDispalyValue;
            set { SetProperty(ref _defaultDispalyValue, value); }
        }
        public string IconName
        {
            get => _iconName;
            set { SetProperty(ref _iconName, value); }
        }
        public bool IsFirst
        {
            get => _isFirst;
            set { SetProperty(ref _isFirst, value); }
        }
        public bool CanExpend
        {
            get => _canExpend;
            set { SetProperty(ref _canExpend, value); }
        }
        /// <summary>
        /// True only for a do-not-breed event whose model is a DoNotBreedEventModel marked Active.
        /// Any other type, or a do-not-breed event of another model class, gives false.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (_eventModel.Type != EventType.DoNotBreed)
                {
                    return false;
                }

                if (!(_eventModel is DoNotBreedEventModel doNotbreedEvent))
                {
                    return false;
                }

                return doNotbreedEvent.Active;
            }
        }
        /// <summary>
        /// Holds the Initialize task started by the constructor, so callers can await the detail
        /// setup if they need it filled.
        /// </summary>
        public Task AsyncInitializer { get; }
        public Action RefreshAction { get; set; }
        public bool IsFinishingEvent { get; set; }
        #endregion Properties

        /// <summary>
        /// The model is stored in the field directly, so the EventModel setter's notifications do
        /// not fire during construction.
        /// </summary>
        public EventWrapperViewModel(BaseEventModel eventModel, IViewModelWithDialog dialogParent)
        {
            _dialogParent = dialogParent;
            _eventModel = eventModel;
            IconName = EventsHelper.GetEventIcon(eventModel.Type);
            ModelType = eventModel.Type;
            AsyncInitializer = Initialize();
        }

        /// <summary>
        /// Only shows a confirm dialog; DeleteEvent runs as the dialog's yes callback.
        /// </summary>
        private void OnDeleteCommand()
        {   
            _dialogParent.CurrentDialogViewModel = new YesNoDialogViewModel(DeleteEvent, null)
            {
                DialogTitle = TextSource[$"DeleteEventDialog_Title"],
                DialogText = TextSource[$"DeleteEventDialog_Message"],
                YesButtonColor = "#1999D6",
                NoButtonColor = "#2978A0",
                DialogTextColor = "#1999D6",
            };
        }

        /// <summary>
        /// The IsLoading check drops a second delete while one is in flight. On success the parent
        /// reloads, and on a server error the message is shown to the user. Analytics is sent after
        /// both outcomes, but not when an exception is thrown.
        /// </summary>
        private async Task DeleteEvent()
        {
            try
            {
                if (IsLoading) {
                    return;
                }
                IsLoading = true;
                var res = await AppServices.DataService.RemoveEvent(EventModel.AnimalId, EventModel.EventId);
                if (!res.HasError)
                {
                    RefreshAction?.Invoke();
                }
                else
                {
                   ErrorHelper.ShowCowError(res.ErrorMessage, TextSource["General_ErrorTitle"]);
                }
                AppServices.AnalyticBizModelProvider.TrackEvent("cow_delete_event", EventModel.Type.ToString(), IsFinishingEvent);
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Only breeding and automatic natural breeding events have an edit screen; any other type
        /// is just logged.
        /// </summary>
        private async Task OnEditCommand()
        {
            switch (EventModel.Type)
            {
                case EventType.Breeding:
                case EventType.AutomaticNaturalBreeding:
                    await EditBreedingEvent(EventModel.Type);
                    break;
                default:
                    AppServices.LogService.LogInfoAndBreak($"{this} => OnEditCommand => Failed To Navigate With Type {EventModel.Type}");
                    break;
            }
        }

        /// <summary>
        /// Builds the same action model a new breeding event would use, from an enabled and visible
        /// AvailableEventsModel of the given type. It then attaches the animal and the serialized
        /// event in EventModelJson, so the breeding screen opens with this event's data.
        /// </summary>
        private async Task EditBreedingEvent(EventType eventType)
        {
            var action = EventsHelper.GetEventActionModel(new AvailableEventsModel
            {
                Category = EventsCategories.ReproductionAndGeneral,
                IsEnabled = true,
                IsVisible = true,
                Type = eventType
            });
            action.EntityName = EventModel.AnimalName;
            action.EntityId = EventModel.AnimalId;
            action.EventModelJson = JsonConvert.SerializeObject(EventModel);
            InitParamsWithType<ClientNavigation> paramAction = new InitParamsWithType<ClientNavigation>
            {
                JsonParams = JsonConvert.SerializeObject(action),
                Paramater = ClientNavigation.ReportsEvents
            };
            // Subscribed before navigating, so the edit screen's RefreshMessage reaches this
            // wrapper and then its RefreshAction.
            RegisterRefreshMessage();
            await AppServices.NavigationService.NavigateToView<BreedingActionViewModel, InitParamsWithType<ClientNavigation>>(paramAction);
        }

        /// <summary>
        /// A do-not-breed event gets the current time as its end date before it is sent. The parent
        /// reloads only when the reply has no error and carries data. There is no catch here, so
        /// exceptions go to the command.
        /// </summary>
        private async Task OnStopCommand()
        {
            try
            {
                IsLoading = true;
                if (EventModel.Type == EventType.DoNotBreed)
                {
                    (EventModel as DoNotBreedEventModel).EndDate = DateTime.Now;
                }
                var res = await AppServices.DataService.StopEvent(EventModel);
                if (!res.HasError && res.HasData)
                {
                    RefreshAction?.Invoke();
                }
                AppServices.AnalyticBizModelProvider.TrackEvent("cow_stop_event", EventModel.Type.ToString(), IsFinishingEvent);
            }
            finally
            {
                IsLoading = false;
            }
        }
        #region Common Methods

        public override async Task Initialize()
        {           
            await GetEventActionList();
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the bound properties below are set off the calling
        /// thread. RaisePropertyChanged at the end announces EventDetails again after the rows are
        /// added.
        /// </summary>
        private async Task GetEventActionList()
        {
            EventDetails = new List<EventDetailsItem>();
            await Task.Run(() =>
                {
                    var eventTypeName = typeof(EventType).Name;
                    // Reads the public properties of the runtime model type, so subclass fields
                    // marked with DispalyEventAttribute are included.
                    var details = _eventModel.GetType().GetProperties();
                    foreach (var detail in details)
                    {
                        foreach (var attr in detail.GetCustomAttributes(true))
                        {
                            if (!(attr is DispalyEventAttribute dispalyEvent))
                            {
                                continue;
                            }
                            var value = detail.GetValue(_eventModel);
                            // Null values are skipped, so a property with no value produces no row
                            // and no default.
                            if (value == null)
                            {
                                continue;
                            }
                            // TranslateKey is a format string filled with the value and looked up
                            // in TextSource. For example, a key "Status_{0}" with value 2 looks up
                            // "Status_2", and that text replaces the value.
                            if (!string.IsNullOrEmpty(dispalyEvent.TranslateKey))
                            {
                                var key = string.Format(dispalyEvent.TranslateKey, value);
                                value = TextSource[key];
                            }
                            // The default pair is overwritten by every default property found, so
                            // the last one in reflection order wins.
                            if (dispalyEvent.IsDefault)
                            {
                                DefaultDispalyKey = TextSource[dispalyEvent.DisplayKey];
                                DefaultDispalyValue = value?.ToString();
                            }
                            else
                            {
                                var e = new EventDetailsItem
                                {
                                    Name = TextSource[dispalyEvent.DisplayKey],
                                    Value = value?.ToString()
                                };
                                EventDetails.Add(e);
                            }
                        }

                        // Runs after each property. If the first property gives no default, days
                        // in lactation is used, and a later default property still overwrites it.
                        if (string.IsNullOrEmpty(DefaultDispalyKey))
                        {
                            DefaultDispalyKey = TextSource["EventList_Dim"];
                            DefaultDispalyValue = EventModel.DaysInLactation.ToString();
                        }
                    }

                    // The label reads "Dim" for an animal with at least one lactation and "Age"
                    // otherwise; the number is always DaysInLactation, giving "<date> (<label> :
                    // 45)".
                    var age = EventModel.LactationNumber > 0 ? TextSource["EventList_Dim"] : TextSource["EventList_Age"];
                    StartDate = AppServices.DateTimeProvider.GetDateFormatted(EventModel.StartDateTime) + " (" + age + " : " + EventModel.DaysInLactation + ")";
                    ReportingDateTime = EventModel.ReportingDateTime.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                    // The title key is the enum type name and the event type joined by an
                    // underscore.
                    Title = TextSource[$"{eventTypeName}_{EventModel.Type}"];
                    // View-only users can never expand a row; others can when there are detail
                    // rows or at least one action button.
                    CanExpend = !IsViewOnlyUser && (EventDetails.Count > 0 || VisibleButtonsCount > 0);
                    RaisePropertyChanged(() => EventDetails);

                }
            );         
        }
        #endregion Common Methods
        private void RegisterRefreshMessage()
        {
            if (_refreshMessageToken != null) { return; }
            _refreshMessageToken = AppServices.MvxMessenger.SubscribeOnMainThread<RefreshMessage>(r => OnRefreshMessage(r.ToRefresh));
        }
        /// <summary>
        /// One-shot: the first message ends the subscription, and the parent reloads only when the
        /// message asks for it.
        /// </summary>
        private void OnRefreshMessage(bool toRefresh)
        {
            if (_refreshMessageToken == null) { return; }
            AppServices.MvxMessenger.Unsubscribe<RefreshMessage>(_refreshMessageToken);
            _refreshMessageToken = null;
            if (toRefresh)
            {
                RefreshAction?.Invoke();
            }
        }
    }
}
