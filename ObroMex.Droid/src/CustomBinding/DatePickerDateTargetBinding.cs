/*
 * Two-way binding between a nullable DateTime view-model property and a
 * CustomDateTimePickerControl. Values from the view model come in through SetValueImpl. Changes
 * made by the user go back out through the control's SelectedDateChanged event and
 * FireValueChanged. _currentDate holds the last value seen from either side, so neither direction
 * echoes the other.
 */
using System;
using Android.Widget;
using ObroMex.Droid.CustomControls.DateTime;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ObroMex.Droid.CustomBinding
{
    public class DatePickerDateTargetBinding : MvxAndroidTargetBinding
    {
        /// <summary>
        /// Last date pushed in or reported out. Both paths compare against it, so a change does not
        /// bounce back to where it came from.
        /// </summary>
        private DateTime? _currentDate;

        public DatePickerDateTargetBinding(CustomDateTimePickerControl target)
            : base(target)
        {
            target.SelectedDateChanged += OnSelectedDateChanged;
        }

        public override Type TargetType => typeof(DateTime?);

        protected override void SetValueImpl(object target, object value)
        {
            var datePicker = (Target as CustomDateTimePickerControl);
            // A null value gives a null date. A value of any type other than DateTime throws on
            // this cast.
            _currentDate = (DateTime?) value;
            if (datePicker != null && datePicker.SelectedDate != _currentDate)
            {
                datePicker.SelectedDate = _currentDate;
            }
        }

        private void OnSelectedDateChanged(DateTime? date)
        {
            // If setting SelectedDate above raises this event, the dates match here and nothing is
            // fired back to the view model.
            if (_currentDate == date)
            {
                return;
            }
            _currentDate = date;
            FireValueChanged(date);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                var datePicker = (Target as CustomDateTimePickerControl);
                if (datePicker != null)
                {
                    // Removed only on explicit disposal, pairing the subscription made in the
                    // constructor.
                    datePicker.SelectedDateChanged -= OnSelectedDateChanged;
                }
            }

            base.Dispose(isDisposing);
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;
    }
}
