/*
 * Wraps the platform time picker dialog so its hour, minute and AM/PM wheels cannot go outside
 * MinTime and MaxTime. SetView keeps the TimePicker, and OnCreate uses it before the base setup to
 * locate the wheel NumberPickers and narrow their ranges. On API 24 it instead builds three
 * detached pickers from the picker's text fields. It then feeds the current clock time through
 * OnTimeChanged. Every time change goes through ValidMinTime and then ValidMaxTime, which pull the
 * hour and minute back into range and adjust the minute wheel's bounds before the base dialog and
 * UpdateTime see the values.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using ObroMex.Droid.Utiles;
using Java.Util;

namespace ObroMex.Droid.CustomControls.DateTime
{
    /// <summary>
    /// MinTime and MaxTime must be set before the dialog is shown, because the wheel ranges are
    /// fixed in OnCreate.
    /// </summary>
    public class CustomTimePickerDialog : TimePickerDialog
    {
        private NumberPicker _hourPicker;
        private NumberPicker _minutePicker;
        private NumberPicker _amPmPicker;
        private string[] _amPmList;
        private TimePicker _timePicker;

        public TimeSpan? MinTime { get; set; }
        public TimeSpan? MaxTime { get; set; }

        public CustomTimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context, callBack, hourOfDay, minute, is24HourView)
        {
        }

        public CustomTimePickerDialog(Context context, int theme, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context, theme, callBack, hourOfDay, minute, is24HourView)
        {
        }

        public CustomTimePickerDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CustomTimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context, listener, hourOfDay, minute, is24HourView)
        {
        }

        public CustomTimePickerDialog(Context context, int themeResId, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context, themeResId, listener, hourOfDay, minute, is24HourView)
        {
        }

        /// <summary>
        /// The minimum is checked before the maximum. If both limits are broken, the maximum wins,
        /// and the clamped values replace the user's values before the base handler and UpdateTime
        /// run.
        /// </summary>
        public override void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
        {
            ValidMinTime(view.Is24HourView(), ref minute, ref hourOfDay);
            ValidMaxTime(view.Is24HourView(), ref minute, ref hourOfDay);

            base.OnTimeChanged(view, hourOfDay, minute);
            UpdateTime(hourOfDay, minute);
        }

        /// <summary>
        /// Example with MaxTime 17:30: at hour 17 the minute wheel tops out at 30, and 18:10 is
        /// pulled back to 17:30. In 12-hour mode, a maximum before noon also forces the AM/PM wheel
        /// to AM.
        /// </summary>
        public void ValidMaxTime(bool is24Hours, ref int minute, ref int hourOfDay)
        {
            if (MaxTime == null) return;

            var maxMinutes = MaxTime.Value.Minutes;
            var maxHoures = MaxTime.Value.Hours;
            // hourOfDay is on the 0–23 scale here even in 12-hour mode, so it compares directly
            // with the TimeSpan hours.
            var minTimeRestrication = hourOfDay > maxHoures || (hourOfDay == maxHoures && minute > maxMinutes);

            if (hourOfDay == maxHoures)
                _minutePicker.MaxValue = MaxTime.Value.Minutes;
            else
                _minutePicker.MaxValue = 59;

            if (minTimeRestrication)
            {
                if (!is24Hours && maxHoures < 12)
                    SetAmPm(AmPm.Am);

                minute = maxMinutes;
                hourOfDay = maxHoures;
            }
        }

        /// <summary>
        /// Mirror of ValidMaxTime. With MinTime 09:15, hour 9 limits the minute wheel to 15 and up,
        /// and 08:40 becomes 09:15.
        /// </summary>
        public void ValidMinTime(bool is24Hours, ref int minute, ref int hourOfDay)
        {
            if (MinTime == null) return;

            var minMinutes = MinTime.Value.Minutes;
            var minHoures = MinTime.Value.Hours;
            var minTimeRestrication = hourOfDay < minHoures || (hourOfDay == minHoures && minute < minMinutes);

            if (hourOfDay == minHoures)
                _minutePicker.MinValue = MinTime.Value.Minutes;
            else
                _minutePicker.MinValue = 0;

            if (minTimeRestrication)
            {
                if (!is24Hours && minHoures < 12)
                    SetAmPm(AmPm.Am);

                minute = minMinutes;
                hourOfDay = minHoures;
            }
        }

        /// <summary>
        /// Keeps only TimePicker views. Any other view returns before base.SetView, so it is never
        /// attached.
        /// </summary>
        public override void SetView(Android.Views.View view)
        {
            _timePicker = view as TimePicker;
            if (_timePicker == null)
            {
                return;
            }

            // Blocks focus for the picker's children so none of its inner fields can take focus.
            _timePicker.DescendantFocusability = Android.Views.DescendantFocusability.BlockDescendants;
            base.SetView(view);
        }

        /// <summary>
        /// Shrinks the AM/PM wheel to a single entry showing only the AM or PM label, which locks
        /// the half of the day. Any other value restores the full label list without resetting the
        /// bounds.
        /// </summary>
        public void InitAmPm(AmPm amPm)
        {
            if (_amPmPicker != null && _amPmList.IsNotNullOrEmpty())
                switch (amPm)
                {
                    case AmPm.Am:
                        _amPmPicker.MaxValue = 0;
                        _amPmPicker.MinValue = 0;
                        _amPmPicker.Value = 0;
                        _amPmPicker.SetDisplayedValues(new string[] { _amPmList[0] });
                        break;
                    case AmPm.Pm:
                        _amPmPicker.MaxValue = 0;
                        _amPmPicker.MinValue = 0;
                        _amPmPicker.Value = 0;
                        _amPmPicker.SetDisplayedValues(new string[] { _amPmList[1] });
                        break;
                    default:
                        _amPmPicker.SetDisplayedValues(_amPmList);
                        break;
                }
        }

        /// <summary>
        /// The pickers are located before base.OnCreate, so the ranges set here are already in
        /// place when the base setup runs.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            GetAllNumberPickers();
            base.OnCreate(savedInstanceState);
        }

        private void GetAllNumberPickers()
        {
            List<NumberPicker> pickers;
            // On API 24 the wheels are not looked up in the view tree. Substitute pickers are
            // built instead, and the AM/PM labels are fixed.
            if (Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.N) /* android.os.Build.VERSION_CODES.N = 24*/
            {
                pickers = GetTimePickerChildrenOnSdk24();
                _amPmPicker = pickers[2];
                _amPmList = new string[] { "AM", "PM" };
            }
            else
            {
                // Elsewhere the last NumberPicker found is taken as the AM/PM wheel, with its own
                // displayed labels.
                pickers = _timePicker.FindAllChildernByType<NumberPicker>().ToList();
                _amPmPicker = pickers.LastOrDefault();
                _amPmList = _amPmPicker?.GetDisplayedValues();
            }

            // Wheels are told apart by range: minutes end at 59, and hours end at 12 in 12-hour
            // mode or 23 in 24-hour mode.
            _minutePicker = pickers.FirstOrDefault(n => n.MaxValue == 59);

            if (_timePicker != null && !_timePicker.Is24HourView())
                _hourPicker = pickers.FirstOrDefault(n => n.MaxValue == 12);
            else
                _hourPicker = pickers.FirstOrDefault(n => n.MaxValue == 23);


            if (MinTime != null && _timePicker != null)
            {
                // A minimum after 12:00 in 12-hour mode locks the wheel to PM; for example,
                // MinTime 14:00 leaves only PM. In 24-hour mode the hour wheel minimum is raised
                // instead.
                if (!_timePicker.Is24HourView() && MinTime.Value.Hours > 12)
                {
                    InitAmPm(AmPm.Pm);
                }
                else
                {
                    if (_timePicker.Is24HourView() && _hourPicker != null)
                        _hourPicker.MinValue = MinTime.Value.Hours;
                }
            }

            if (MaxTime != null && _timePicker != null)
            {
                // A maximum before 12:00 in 12-hour mode locks the wheel to AM. In 24-hour mode
                // the hour wheel maximum is lowered instead.
                if (!_timePicker.Is24HourView() && MaxTime.Value.Hours < 12)
                {
                    InitAmPm(AmPm.Am);
                }
                else
                {
                    if (_timePicker.Is24HourView() && _hourPicker != null)
                        _hourPicker.MaxValue = MaxTime.Value.Hours;
                }
            }

            if (_timePicker != null)
            {
                // Runs the validation once with the current clock time, so the minute bounds and
                // clamping take effect before the user touches anything.
                var calendar = Calendar.Instance;
                var hourOfDay = calendar.Get(CalendarField.HourOfDay);
                var minute = calendar.Get(CalendarField.Minute);
                OnTimeChanged(_timePicker, hourOfDay, minute);
            }
        }

        /// <summary>
        /// Reads hour and minute from the first and third TextView, using the current clock value
        /// when the text is not a number. The first radio button's Selected flag sets the AM/PM
        /// value, 0 for AM and 1 for PM.
        /// </summary>
        private List<NumberPicker> GetTimePickerChildrenOnSdk24()
        {
            var values = _timePicker.FindAllChildernByType<Android.Widget.TextView>().ToList();
            if (!int.TryParse(values[0].Text, out int hour))
                hour = System.DateTime.Now.Hour;
            if (!int.TryParse(values[2].Text, out int minute))
                minute = System.DateTime.Now.Minute;
            var isAm = _timePicker.FindAllChildernByType<Android.Support.V7.Widget.AppCompatRadioButton>().ToList()[0].Selected;
            return new List<NumberPicker>
            {
                new NumberPicker(Context.ApplicationContext)
                {
                    MinValue = 1,
                    MaxValue = _timePicker.Is24HourView() ? 23 : 12,
                    Value =  hour
                },
                new NumberPicker(Context.ApplicationContext)
                {
                    MinValue = 0,
                    MaxValue = 59,
                    Value = minute
                },
                new NumberPicker(Context.ApplicationContext)
                {
                    MinValue = 0,
                    MaxValue = 1,
                    Value = isAm ? 0 : 1
                }
            };
        }

        /// <summary>
        /// The AM/PM wheel value 0 means AM and 1 means PM, matching the order of the label list.
        /// </summary>
        private void SetAmPm(AmPm amPm)
        {
            switch (amPm)
            {
                case AmPm.Am:
                    _amPmPicker.Value = 0;
                    break;
                case AmPm.Pm:
                    _amPmPicker.Value = 1;
                    break;
            }
        }
    }

}
