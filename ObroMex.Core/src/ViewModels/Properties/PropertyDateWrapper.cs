/*
 * Edits an optional date. SetValue records the starting date and a callback. Each change to
 * SelectedDate refreshes the formatted display text and the save-enabled flag. The save command
 * hands the selected date back through the callback, and cancel hands back the starting date. Max
 * and min dates are only held as bindable values, and nothing here keeps SelectedDate between
 * them. SetValue must run before the commands, because until then the callback is null and neither
 * save nor cancel reports anything.
 */
using System;
using ObroMex.Core.Converters;
using ObroMex.Core.IProviders;
using MvvmCross;

namespace ObroMex.Core.ViewModels.Properties
{
    public class PropertyDateWrapper : PropertyWrapperBase
    {
        public override PropertyWrapperType PropertyType
        {
            get { return PropertyWrapperType.DateTime; }
        }

        #region vars
        /// <summary>
        /// Callback supplied by SetValue. Save passes it the selected date and cancel passes it the
        /// starting date.
        /// </summary>
        Action<DateTime?> _setValue;
        /// <summary>
        /// Starting date used by cancel and by the save check. SetValue only overwrites it when the
        /// given value has a date, so a null value keeps any earlier start.
        /// </summary>
        DateTime? _original;
        DateTime? _maxDate;
        DateTime? _minDate;
        DateTime? _selectedDate;
        #endregion

        #region properties
        public DateTime? MaxDate
        {
            get
            {
                return _maxDate;
            }
            set
            {
                SetProperty(ref _maxDate, value);
            }
        }
        public DateTime? MinDate
        {
            get
            {
                return _minDate;
            }
            set
            {
                SetProperty(ref _minDate, value);
            }
        }
        public DateTime? SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                SetProperty(ref _selectedDate, value);
                // The display text and the save flag are recomputed after every set, whether or
                // not the value actually changed.
                SetDisplayValue();
                ValidSaveButton();

            }
        }

        private void SetDisplayValue()
        {
            if (_selectedDate.HasValue)
            {
                // The formatter is resolved from the IoC container on each call. A null date shows
                // as empty text.
                DisplayValue = Mvx.IoCProvider.Resolve<IDateTimeProvider>().GetDateFormatted(_selectedDate.Value);
            }
            else
            {
                DisplayValue = string.Empty;
            }
        }

        #endregion

        #region methods
        public void SetMaxMinDate(DateTime? maxDate, DateTime? minDate)
        {
            MaxDate = maxDate;
            MinDate = minDate;

        }
        public void SetValue(DateTime? value, Action<DateTime?> setValue)
        {
            _setValue = setValue;
            // A null value leaves SelectedDate untouched, so the display text set below reflects
            // whatever date was already selected.
            if (value.HasValue)
            {
                _original = value;
                SelectedDate = _original;
            }
            SetDisplayValue();
        }

        protected override void OnSaveCommand()
        {
            _setValue?.Invoke(SelectedDate);
            base.OnSaveCommand();
        }

        protected override void OnCancelCommand()
        {
            // Resetting SelectedDate first also recomputes the display text and turns save off,
            // since the date equals the start again.
            SelectedDate = _original;
            _setValue?.Invoke(_original);

            base.OnCancelCommand();
        }

        protected override void ValidSaveButton()
        {
            // Only the calendar day is compared: picking the same day at a different time keeps
            // save off, while picking another day turns it on. Clearing the date turns save off
            // even if a start existed.
            if (_selectedDate.HasValue && !_original.HasValue)
            {
                IsSaveEnabled = true;
            }
            else if (_selectedDate.HasValue && _original.HasValue)
            {
                IsSaveEnabled = _selectedDate.Value.Date != _original.Value.Date;
            }
            else
            {
                IsSaveEnabled = false;
            }
        }
        #endregion
    }
}
