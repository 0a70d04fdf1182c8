/*
 * Collects an optional end date and time and sends an Unsort event whose ExpirationDate is built
 * from them. The end date and end time setters cross-fill each other, so setting either one
 * supplies the other from the start values. The start setters move the lower bounds, and
 * ValidEndTime pulls the end time up to the start time when both fall on the same date. The clear
 * command resets both end values and the clear button tracks whether either is set.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Models.Events.NonLactation;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class UnsortActionViewModel : ActionBaseViewModel
    {
        #region Props

        DateTime? _endDate;
        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                SetProperty(ref _endDate, value);
                // Setting only a date fills the time one minute after the start: start 08:00 gives
                // end 08:01. _endDate is already stored, so the EndTime setter does not write
                // EndDate back.
                if (!EndTime.HasValue && value.HasValue)
                    EndTime = StartTime.Add(new TimeSpan(0, 1, 0));
                ValidEndTime();
                ValidClearButton();
            }
        }
        TimeSpan? _endTime;
        public TimeSpan? EndTime
        {
            get => _endTime;
            set
            {
                SetProperty(ref _endTime, value);
                // Setting only a time takes the date from StartDate.
                if (!EndDate.HasValue && value.HasValue)
                    EndDate = StartDate;
                ValidEndTime();
                ValidClearButton();
            }
        }
        DateTime? _maxEndDate;
        public DateTime? MaxEndDate
        {
            get => _maxEndDate;
            set => SetProperty(ref _maxEndDate, value);
        }
        DateTime? _minEndDate;
        public DateTime? MinEndDate
        {
            get => _minEndDate;
            set => SetProperty(ref _minEndDate, value);
        }
        TimeSpan? minEndTime;
        public TimeSpan? MinEndTime
        {
            get => minEndTime;
            set => SetProperty(ref minEndTime, value);
        }
        public override DateTime StartDate
        {
            get => base.StartDate;
            set
            {
                base.StartDate = value;
                // The end-date lower bound follows the start date with its time part removed.
                MinEndDate = StartDate.Date;
                ValidEndTime();

            }
        }
        public override TimeSpan StartTime
        {
            get => base.StartTime;
            set
            {
                base.StartTime = value;
                MinEndTime = StartTime;
                ValidEndTime();
            }
        }

        private System.Windows.Input.ICommand _clearEndDateCommand;
        public System.Windows.Input.ICommand ClearEndDateCommand
        {
            get
            {
                _clearEndDateCommand = _clearEndDateCommand ?? new MvvmCross.Commands.MvxCommand(() =>
                {
                    // Both values are set to null, and neither setter refills the other because
                    // each incoming value is null.
                    EndDate = null;
                    EndTime = null;
                });
                return _clearEndDateCommand;
            }
        }

        bool _isClearButtonEnabled;
        public bool IsClearButtonEnabled
        {
            get => _isClearButtonEnabled;
            set => SetProperty(ref _isClearButtonEnabled, value);
        }
        #endregion ##################################################################################

        private void ValidClearButton()
        {
            IsClearButtonEnabled = _endTime.HasValue || _endDate.HasValue;
        }

        private void ValidEndTime()
        {
            // Applies only when EndDate equals StartDate exactly and EndTime is set: start 10:00
            // with end 09:30 becomes 10:00. A null EndTime makes the comparison false.
            if (StartDate == EndDate && StartTime > EndTime)
            {
                EndTime = StartTime;
            }
        }

        protected override async Task OnSaveCommand()
        {
            // An expiration date is built only when both the date and the time are set; seconds
            // are zeroed and the DateTime kind is left unspecified. Otherwise null is sent.
            DateTime? expirationDate = null;
            if (EndDate.HasValue)
                if (EndTime.HasValue)
                    expirationDate = new DateTime(EndDate.Value.Year, EndDate.Value.Month, EndDate.Value.Day, EndTime.Value.Hours, EndTime.Value.Minutes, 0);

            var model = new UnsortEventModel
            {
                ExpirationDate = expirationDate,
                Type = Models.Enums.EventType.Unsort
            };
            await SendEventAction(model);
        }
    }
}
