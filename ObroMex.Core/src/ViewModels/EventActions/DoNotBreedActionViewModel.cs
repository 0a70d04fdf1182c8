/*
 * Collects an optional end date and time for a do-not-breed event. The end date and end time
 * setters fill each other in when one is chosen while the other is empty, and each change runs
 * ValidEndTime and ValidClearButton. The start date and time overrides keep the pickers' minimums
 * in step and re-check the end. On save the two parts are merged into one expiration moment, or
 * left null if either is missing.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Events.NonLactation;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class DoNotBreedActionViewModel : ActionBaseViewModel
    {
        private TimeSpan? _endTime;
        private DateTime? _endDate;
        private DateTime? _maxEndDate;
        private DateTime? _minEndDate;
        private TimeSpan? minEndTime;
        private ICommand _clearEndDateCommand;
        private bool _isClearButtonEnabled;

        public TimeSpan? EndTime
        {
            get => _endTime;
            set
            {
                SetProperty(ref _endTime, value);
                // Picking a time first puts the end on the start date. Setting EndDate re-enters
                // its setter, but EndTime already has a value then, so it does not write back.
                if (!this.EndDate.HasValue && value.HasValue)
                    this.EndDate = StartDate;

                ValidEndTime();
                ValidClearButton();
            }
        }

        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                SetProperty(ref _endDate, value);
                // Picking a date first sets the end one minute after the start, so a start of
                // 08:15 gives 08:16.
                if (!this.EndTime.HasValue && value.HasValue)
                    this.EndTime = this.StartTime.Add(new TimeSpan(0, 1, 0));

                ValidEndTime();
                ValidClearButton();
            }
        }

        public DateTime? MaxEndDate
        {
            get => _maxEndDate;
            set => SetProperty(ref _maxEndDate, value);
        }

        public DateTime? MinEndDate
        {
            get => _minEndDate;
            set => SetProperty(ref _minEndDate, value);
        }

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
                // .Date drops the time of day so the minimum end date is the whole start day.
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

        public ICommand ClearEndDateCommand
        {
            get
            {
                _clearEndDateCommand = _clearEndDateCommand ?? new MvvmCross.Commands.MvxCommand(() =>
                {
                    // The auto-fill in both setters only runs for non-null values, so both stay
                    // null and the clear button turns off.
                    EndDate = null;
                    EndTime = null;
                });
                return _clearEndDateCommand;
            }
        }

        public bool IsClearButtonEnabled
        {
            get => _isClearButtonEnabled;
            set => SetProperty(ref _isClearButtonEnabled, value);
        }

        private void ValidClearButton()
        {
            IsClearButtonEnabled = _endTime.HasValue || _endDate.HasValue;
        }

        private void ValidEndTime()
        {
            // Only when the end equals the start date: an end of 09:00 with a start of 09:30 is
            // raised to 09:30. If either side is null the lifted comparisons are false and nothing
            // changes.
            if (StartDate == EndDate && StartTime > EndTime)
                EndTime = StartTime;
        }

        protected override async Task OnSaveCommand()
        {
            DateTime? expirationDate = null;
            // Seconds are dropped: an end time of 14:05:30 yields 14:05:00 on the end date's day.
            if (EndDate.HasValue && EndTime.HasValue)
                expirationDate = new DateTime(EndDate.Value.Year, EndDate.Value.Month, EndDate.Value.Day,
                    EndTime.Value.Hours, EndTime.Value.Minutes, 0);

            var eventModel = new DoNotBreedEventModel
            {
                ExpirationDate = expirationDate,
                Type = Models.Enums.EventType.DoNotBreed
            };

            await SendEventAction(eventModel);
        }

        protected override void SetMetaData<T>(T res)
        {
            
        }
    }
}
