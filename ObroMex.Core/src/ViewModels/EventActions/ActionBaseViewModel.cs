/*
 * Shared base for screens that record one event on an animal. Initialize reads an EventActionModel
 * from the navigation JSON and derives the allowed date and time range and the default start date
 * and time from it. A subclass then calls GetMedatData, which passes the server response to its
 * SetMetaData override. The save command runs the subclass OnSaveCommand, which builds an event
 * model and hands it to SendEventAction. That method fills in the animal and start time, creates
 * or edits the event, and on success closes the screen with a refresh message. EventAction must be
 * set by Initialize first, because both the metadata request and the send read it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.Models.Errors;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.EventActions
{
    public abstract class ActionBaseViewModel : BaseViewModel<InitParamsWithType<ClientNavigation>>
    {
        private bool _needRefresh;
        /// <summary>
        /// Passed as the last argument of the analytics call made after each send.
        /// </summary>
        protected bool IsFinishingEntity { get; set; }


        /// <summary>
        /// Chooses between creating and editing in SendEventAction. Any other value sends no
        /// request, and the screen still closes without asking for a refresh.
        /// </summary>
        protected ViewMode ViewMode;
        private EventActionModel _eventAction;
        private bool _isEventDateVisible;
        private TimeSpan _startTime;
        private DateTime _startDate;

        private DateTime? _maxDate;

        private DateTime? _minDate;
        private bool _isEventDateEnabled = true;
        private TimeSpan? _minTime;

        private TimeSpan? _maxTime;
        private string _errorMessage;

        private ICommand _goBackCommand;

        private bool _hasError;

        private bool _isSaveButtonEnabled;

        private ICommand _saveCommand;

        protected ActionBaseViewModel()
        {
            // Saving starts enabled, and subclasses narrow it through ValidSaveButton.
            IsSaveButtonEnabled = true;
        }

        public EventActionModel EventAction
        {
            get => _eventAction;
            set => SetProperty(ref _eventAction, value);
        }


        public bool IsEventDateVisible
        {
            get => _isEventDateVisible;
            set => SetProperty(ref _isEventDateVisible, value);
        }

        public bool IsEventDateEnabled
        {
            get => _isEventDateEnabled;
            set => SetProperty(ref _isEventDateEnabled, value);
        }

        public virtual TimeSpan StartTime
        {
            get => _startTime;
            set => SetProperty(ref _startTime, value);
        }

        public virtual DateTime StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        public DateTime? MaxDate
        {
            get => _maxDate;
            set => SetProperty(ref _maxDate, value);
        }

        public DateTime? MinDate
        {
            get => _minDate;
            set => SetProperty(ref _minDate, value);
        }

        public virtual TimeSpan? MinTime
        {
            get => _minTime;
            set => SetProperty(ref _minTime, value);
        }

        public TimeSpan? MaxTime
        {
            get => _maxTime;
            set => SetProperty(ref _maxTime, value);
        }

        public ICommand GoBackCommand
        {
            get
            {
                // The command is created on first access and reused afterwards.
                _goBackCommand = _goBackCommand ?? new MvxAsyncCommand(OnGoBackCommand);
                return _goBackCommand;
            }
        }

        protected virtual async Task OnGoBackCommand()
        {
            // The refresh message is published before the screen closes, carrying whether the last
            // save returned data.
            RaiseRefreshMessage();
            AppServices.ApplicationProvider.HideKeyBoard();
            await AppServices.NavigationService.CloseViewModel(this);
        }

        public ICommand SaveCommand
        {
            get
            {
                _saveCommand = _saveCommand ?? new MvxAsyncCommand(OnSaveCommand);
                return _saveCommand;
            }
        }

        protected virtual Task OnSaveCommand()
        {
            return null;
        }

        public bool HasError
        {
            get => _hasError;
            set => SetProperty(ref _hasError, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                SetProperty(ref _errorMessage, value);
                // HasError follows the message, so setting null or an empty string clears the
                // error state.
                HasError = !string.IsNullOrEmpty(_errorMessage);
            }
        }

        public List<ErrorModel> ErrorsList { get; set; }

        public bool IsSaveButtonEnabled
        {
            get => _isSaveButtonEnabled;
            set => SetProperty(ref _isSaveButtonEnabled, value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // The date is hidden only when the screen was opened from the events report.
            IsEventDateVisible = NavigationParameter?.Paramater != ClientNavigation.ReportsEvents;

            var eventAction =
                JsonHelper.DeSerializerResponse<EventActionModel>(NavigationParameter?.JsonParams);

            // Missing JSON or missing AvailableEvents leaves EventAction null and no date limits
            // set, and GetMedatData then returns without a request.
            if (eventAction == null || eventAction.AvailableEvents == null)
            {
                return;
            }

            EventAction = eventAction;

            MinDate = eventAction.AvailableEvents.MinDate;
            MaxDate = eventAction.AvailableEvents.MaxDate;

            if (eventAction.AvailableEvents.MinDate != null)
            {
                // Only the time of day of the bounds becomes MinTime and MaxTime.
                MinTime = eventAction.AvailableEvents.MinDate.Value.TimeOfDay;
            }

            if (eventAction.AvailableEvents.MaxDate != null)
            {
                MaxTime = eventAction.AvailableEvents.MaxDate.Value.TimeOfDay;
            }

            // Only times of day are compared, whatever the date of MaxDate. With MaxDate at 14:30
            // and the clock at 16:00, StartTime becomes 14:30; at 09:00 it stays 09:00.
            if (MaxTime != null && DateTime.Now.TimeOfDay > MaxTime)
            {
                StartTime = MaxTime.Value;
            }
            else
            {
                StartTime = DateTime.Now.TimeOfDay;
            }

            // A StartDate later than MaxDate is clamped to the date of MaxDate, without its time of day.
            // MinDate is not used to clamp anything here.
            if (MaxDate != null && DateTime.Today.Date > MaxDate)
            {
                StartDate = MaxDate.Value.Date;
            }
            else
            {
                StartDate = DateTime.Today.Date;
            }
        }

        protected async Task<WebResult<CreateCowEventResult>> SendEventAction(BaseEventModel eventModel)
        {
            WebResult<CreateCowEventResult> response = null;
            try
            {
                IsLoading = true;
                // EntityId of the parsed EventAction becomes the animal the event is sent for.
                eventModel.AnimalId = EventAction.EntityId;

                if (ViewMode == ViewMode.New)
                {
                    // A new event combines the date and the time; midnight of a day plus a
                    // StartTime of 09:15 gives that day at 09:15.
                    eventModel.StartDateTime = StartDate.Add(StartTime);
                    response = await AppServices.DataService.CreateEvent(eventModel);
                }
                else if (ViewMode == ViewMode.Edit)
                {
                    // An edit sends StartDate alone, so StartTime is not added.
                    eventModel.StartDateTime = StartDate;
                    response = await AppServices.DataService.EditEvent(eventModel.AnimalId, eventModel.EventId,
                        eventModel);
                }

                // On a server error the message is shown and the screen stays open. The finally
                // block still tracks the attempt and clears loading.
                if (response != null && response.HasError)
                {
                    SetErrorMessage(response.ErrorMessage);
                    return response;
                }

                // A refresh is requested on close only when the response carried data.
                _needRefresh = response != null && response.HasData;
                await OnGoBackCommand();
            }
            catch (Exception ex)
            {
                // An exception is logged and the screen stays open; the method then returns
                // whatever response was set, possibly null.
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                // Tracking runs after every attempt, whether it succeeded, failed or threw.
                AppServices.AnalyticBizModelProvider.TrackEvent("cow_add_event",
                    eventModel.Type.ToString(), IsFinishingEntity);
                IsLoading = false;
            }

            return response;
        }

        protected async Task GetMedatData<T>()
        {
            try
            {
                if (EventAction == null)
                {
                    return;
                }

                IsLoading = true;

                // Registers this method as the retry for a network error, and the finally block
                // unregisters it.
                RegisterForNetWorkError(GetMedatData<T>);
                // The metadata request is keyed by the animal and the name of the offered event
                // type.
                var response = await AppServices.DataService.GetEventMetaData<T>(EventAction.EntityId,
                    EventAction.AvailableEvents.Type.ToString());

                if (response.HasError)
                {
                    // An error response still reaches SetMetaData, as the default of T (null for
                    // reference types), so subclasses can react to the failure.
                    SetMetaData(default(T));
                    return;
                }

                SetMetaData(response.Data);
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                UnRegisterForNetWorkError();
                IsLoading = false;
            }
        }

        protected virtual void SetMetaData<T>(T res)
        {
            return;
        }

        protected virtual void ValidSaveButton()
        {
            IsSaveButtonEnabled = true;
        }

        protected void SetErrorMessage(string errorString)
        {
            try
            {
                AppServices.ApplicationProvider.HideKeyBoard();
                // Clearing first means a repeat of the same message still raises change
                // notifications when it is set again below.
                ErrorMessage = "";
                // The error text is parsed from its "result" part into a list of failures.
                var error = JsonHelper.DeSerializerResponse<ErrorModelResult>(errorString, "result");
                var errorModels = new List<ErrorModel>();
                var key = ErrorTypes.Null;

                if (error?.Failures != null)
                {
                    errorModels = error.Failures;

                    // Only the first failure's key picks the shown message. With no failures the
                    // key stays ErrorTypes.Null, while ErrorsList keeps every failure.
                    foreach (var err in errorModels)
                    {
                        key = err.Key;
                        break;
                    }
                }

                ErrorsList = errorModels;
                ErrorMessage = ErrorHelper.GetErrorTypeTranslation(key) + Environment.NewLine;
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
        }

        protected virtual void RaiseRefreshMessage()
        {
            // _needRefresh stays false until a save returns data.
            AppServices.MvxMessenger.Publish(new RefreshMessage(this, _needRefresh));
        }

        public override void OnDestroy()
        {
            EventAction = null;
            base.OnDestroy();
        }
    }
}
