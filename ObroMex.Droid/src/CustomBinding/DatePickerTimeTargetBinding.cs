using System;
using ObroMex.Droid.CustomControls.DateTime;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ObroMex.Droid.CustomBinding
{
    /// <summary>
    /// Two-way binding between a nullable time of day and the custom date-time picker.
    /// </summary>
    public class DatePickerTimeTargetBinding : MvxAndroidTargetBinding
    {
        /// <summary>
        /// The last value either side set, so echoes between the picker and the view model are
        /// dropped.
        /// </summary>
        private TimeSpan? _currentTime;

        public DatePickerTimeTargetBinding(CustomDateTimePickerControl target)
            : base(target)
        {
            // Subscribed for the life of the binding; Dispose removes it.
            target.SelectedTimeChanged += OnSelectedTimeChanged;
        }

        public override Type TargetType => typeof(TimeSpan?);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            _currentTime = (TimeSpan?)value;
            var timePicker = target as CustomDateTimePickerControl;
            if (timePicker != null && timePicker.SelectedTime != _currentTime)
            {
                timePicker.SelectedTime = _currentTime;
            }
        }

        private void OnSelectedTimeChanged(TimeSpan? time)
        {
            // A change equal to the stored time came from SetValueImpl.
            if (_currentTime == time)
            {
                return;
            }
            _currentTime = time;
            FireValueChanged(time);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && Target is CustomDateTimePickerControl timePicker)
            {
                timePicker.SelectedTimeChanged -= OnSelectedTimeChanged;
            }

            base.Dispose(isDisposing);
        }
    }
}
