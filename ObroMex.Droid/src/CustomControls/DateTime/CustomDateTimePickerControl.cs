/*
 * Shows a tappable date box and time box that open native picker dialogs and keep the chosen date
 * and time as nullable values. The XML attributes are read before the layout is inflated.
 * Initialize then looks up the views and applies mode, alignment and border. Picked values return
 * through OnDateSet and OnTimeSet into the SelectedDate and SelectedTime setters, which refresh
 * the text and raise the change events. Changing the date re-clamps the time against MinTime or
 * MaxTime when the date lands on MinDate or MaxDate. The time dialog gets those limits only on
 * those boundary days.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Text.Format;
using Android.Util;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Enums;

namespace ObroMex.Droid.CustomControls.DateTime
{
    /// <summary>
    /// Implements both dialog listener interfaces itself, so it passes itself as the callback to
    /// each dialog it opens.
    /// </summary>
    public class CustomDateTimePickerControl : LinearLayout, TimePickerDialog.IOnTimeSetListener, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Error flag that takes priority over _withBorder when the box backgrounds are chosen.
        /// </summary>
        private bool _hasError;
        /// <summary>
        /// Set only from the XML WithBorder attribute; it stays false for controls built from code.
        /// </summary>
        private bool _withBorder;
        private DateTimePickerTextAlign _textAlign;
        /// <summary>
        /// With the attribute constructors this is set before Initialize runs, so the mode can be
        /// applied once the views exist.
        /// </summary>
        private DatePickerDisplayMode _mode;
        private System.DateTime? _selectedDate;
        private TimeSpan? _selectedTime;
        private TextView _txtDisplayDate;
        private TextView _txtDisplayTime;
        private RelativeLayout _txtDisplayDateView, _txtDisplayTimeView;
        private string _selectDefaultDateText;
        private string _selectDefaultTimeText;

        /// <summary>
        /// Never reads attributes, so _withBorder stays false and _mode and _textAlign keep their
        /// enum defaults.
        /// </summary>
        public CustomDateTimePickerControl(Context context) : base(context)
        {
            Initialize();
        }

        public CustomDateTimePickerControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetDisplyModeAttribute(attrs);
            Initialize();
        }

        public CustomDateTimePickerControl(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            SetDisplyModeAttribute(attrs);
            Initialize();
        }

        /// <summary>
        /// Placeholder shown while no date is selected; setting it redraws the date text right
        /// away.
        /// </summary>
        public string SelectDefaultDateText
        {
            get => _selectDefaultDateText;
            set
            {
                _selectDefaultDateText = value;
                UpdateDateDisplay();
            }
        }

        public string SelectDefaultTimeText
        {
            get => _selectDefaultTimeText;
            set
            {
                _selectDefaultTimeText = value;
                UpdateTimeDisplay();
            }
        }

        /// <summary>
        /// The equality check stops assigning the same time from redrawing or raising
        /// SelectedTimeChanged again, including the re-assignment that ValidateMinMaxTime can
        /// trigger.
        /// </summary>
        public TimeSpan? SelectedTime
        {
            get => _selectedTime;
            set
            {
                if (_selectedTime == value)
                    return;

                _selectedTime = value;
                UpdateTimeDisplay();
                _selectedTimeChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Unlike SelectedTime, there is no equality check, so every assignment redraws and raises
        /// SelectedDateChanged. The time is clamped first, so date listeners already see the
        /// adjusted time.
        /// </summary>
        public System.DateTime? SelectedDate
        {
            get => _selectedDate;
            set
            {
                _selectedDate = value;
                ValidateMinMaxTime();
                UpdateDateDisplay();
                _selectedDateChanged?.Invoke(value);
            }
        }
        /// <summary>
        /// MinDate and MaxDate go straight to the date dialog; their date parts also decide which
        /// day MinTime and MaxTime apply to.
        /// </summary>
        public System.DateTime? MinDate { get; set; }

        public System.DateTime? MaxDate { get; set; }

        /// <summary>
        /// Applies only on the calendar day of MinDate, and MaxTime only on the day of MaxDate; on
        /// other days the time is not limited.
        /// </summary>
        public TimeSpan? MinTime { get; set; }

        public TimeSpan? MaxTime { get; set; }

        /// <summary>
        /// Setting the mode from code re-runs SetDisplayMode, which only ever hides views.
        /// </summary>
        public DatePickerDisplayMode Mode
        {
            get => _mode;
            set
            {
                _mode = value;
                SetDisplayMode();
            }
        }

        public DateTimePickerTextAlign TextAlign
        {
            get => _textAlign;
            set
            {
                _textAlign = value;
                SetTextAlign();
            }
        }

        /// <summary>
        /// Setting this swaps both box backgrounds and also requests focus.
        /// </summary>
        public bool HasError
        {
            get => _hasError;
            set
            {
                _hasError = value;
                SetDateValidationTextView();
            }
        }
        /// <summary>
        /// The Android month is zero-based, so picking March arrives as 2 and becomes month 3 here.
        /// </summary>
        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            SelectedDate = new System.DateTime(year, monthOfYear + 1, dayOfMonth);
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            SelectedTime = new TimeSpan(hourOfDay, minute, 0);
        }

        /// <summary>
        /// Explicit backing delegates let the setters invoke the subscribers directly with a null
        /// check.
        /// </summary>
        private Action<TimeSpan?> _selectedTimeChanged;
        private Action<System.DateTime?> _selectedDateChanged;
        public event Action<TimeSpan?> SelectedTimeChanged
        {
            add { _selectedTimeChanged += value; }
            remove { _selectedTimeChanged -= value; }
        }
        public event Action<System.DateTime?> SelectedDateChanged
        {
            add { _selectedDateChanged += value; }
            remove { _selectedDateChanged -= value; }
        }
        private void Initialize()
        {
            // Inflates the layout into this control; every later view lookup and all the Set*
            // calls depend on it.
            Inflate(Context, Resource.Layout.DateTimePickerControl, this);
            _txtDisplayTimeView = this.FindViewById<RelativeLayout>(Resource.Id.txtDisplayTimeView);
            _txtDisplayDateView = this.FindViewById<RelativeLayout>(Resource.Id.txtDisplayDateView);

            _txtDisplayTime = this.FindViewById<TextView>(Resource.Id.txtDisplayTime);
            _txtDisplayDate = this.FindViewById<TextView>(Resource.Id.txtDisplayDate);
            _txtDisplayTimeView.Click += _txtDisplayTime_Click;
            _txtDisplayDateView.Click += _txtDisplayDate_Click;

            // These run after the lookups because the mode, alignment and border code all touch
            // the inflated views.
            SetDisplayMode();
            SetTextAlign();
            SetDateValidationTextView();
        }

        private void _txtDisplayDate_Click(object sender, EventArgs e)
        {
            if (!Enabled)
                return;

            // The control is made focusable and takes focus before the dialog opens, so focus
            // moves away from whichever field had it.
            Focusable = true;
            FocusableInTouchMode = true;
            RequestFocus();
            RequestFocusFromTouch();
            ShowDatePickerDialog();
        }

        private void _txtDisplayTime_Click(object sender, EventArgs e)
        {
            if (!Enabled)
                return;

            Focusable = true;
            FocusableInTouchMode = true;
            RequestFocus();
            RequestFocusFromTouch();
            ShowTimePickerDialog();
        }

        private void ShowDatePickerDialog()
        {
            // Falls back to today when nothing is selected. The month is shifted back to
            // zero-based for the dialog, so December becomes 11.
            var year = System.DateTime.Now.Year;
            var month = System.DateTime.Now.Month;
            var day = System.DateTime.Now.Day;

            if (_selectedDate.HasValue)
            {
                year = _selectedDate.Value.Year;
                month = _selectedDate.Value.Month;
                day = _selectedDate.Value.Day;
            }

            var picker = new CustomDatePickerDialog(Context, this, year, month - 1, day)
            {
                MinDate = MinDate,
                MaxDate = MaxDate
            };
            picker.Show();
        }

        private void ShowTimePickerDialog()
        {
            // With no time selected, the dialog opens at 12:59.
            var hour = 12;
            var minute = 59;

            if (_selectedTime.HasValue)
            {
                hour = _selectedTime.Value.Hours;
                minute = _selectedTime.Value.Minutes;
            }
            var is24HourView = DateFormat.Is24HourFormat(Context);
            var timePicker = new CustomTimePickerDialog(Context, this, hour, minute, is24HourView);
            // The limit is passed only when the selected date is MinDate's day. For example, with
            // MinDate on the 5th and the 5th selected, earlier times are blocked; on the 6th they
            // are allowed.
            if (MinDate != null && MinDate != null)
            {
                if (SelectedDate != null)
                {
                    if (SelectedDate.Value.Date == MinDate.Value.Date)
                    {
                        timePicker.MinTime = MinTime;
                    }
                }
            }
            if (MaxDate != null && MaxDate != null)
            {
                if (SelectedDate != null)
                {
                    if (SelectedDate.Value.Date == MaxDate.Value.Date)
                    {
                        timePicker.MaxTime = MaxTime;
                    }
                }
            }

            timePicker.Show();
        }

        /// <summary>
        /// Clamps the current time into range after a date change. For example, with MinDate on the
        /// 5th, MinTime 09:00 and 08:30 selected, choosing the 5th moves the time to 09:00 through
        /// the setter, which raises SelectedTimeChanged.
        /// </summary>
        private void ValidateMinMaxTime()
        {
            if (MinDate != null && MinTime != null)
                if (SelectedDate != null && SelectedDate.Value.Date == MinDate.Value.Date)
                    if (SelectedTime != null && MinTime != null && SelectedTime < MinTime)
                        SelectedTime = MinTime.Value;

            if (MaxDate != null && MaxTime != null)
                if (SelectedDate != null && SelectedDate.Value.Date == MaxDate.Value.Date)
                    if (SelectedTime != null && MaxTime != null && SelectedTime > MaxTime)
                        SelectedTime = MaxTime.Value;
        }

        /// <summary>
        /// The TimeSpan format always prints two-digit 24-hour hours, so 14:05 shows as "14:05"
        /// even when the device uses 12-hour time.
        /// </summary>
        private void UpdateTimeDisplay()
        {
            if (_selectedTime == null)
                _txtDisplayTime.Text = SelectDefaultTimeText;
            else
                _txtDisplayTime.Text = _selectedTime?.ToString("hh\\:mm");
        }

        private void UpdateDateDisplay()
        {
            // Formats with the current culture's short date pattern, so the order of day, month
            // and year follows the device locale.
            if (_selectedDate == null)
                _txtDisplayDate.Text = SelectDefaultDateText;
            else
                _txtDisplayDate.Text = _selectedDate?.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
        }

        /// <summary>
        /// Reads the XML attributes into fields only; no view exists yet at this point.
        /// </summary>
        private void SetDisplyModeAttribute(IAttributeSet attrs)
        {
            TypedArray typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.DateTimePickerControl);
            _withBorder = typedArray.GetBoolean(Resource.Styleable.DateTimePickerControl_WithBorder, default(bool));
            // Values 0, 1 and 2 map to DateAndTime, DateOnly and TimeOnly; any other value leaves
            // _mode as it was.
            var mode = typedArray.GetInt(Resource.Styleable.DateTimePickerControl_Mode, 0);
            switch (mode)
            {
                case 0:
                    _mode = DatePickerDisplayMode.DateAndTime;
                    break;
                case 1:
                    _mode = DatePickerDisplayMode.DateOnly;
                    break;
                case 2:
                    _mode = DatePickerDisplayMode.TimeOnly;
                    break;
            }

            // The raw integer is cast straight to the enum, so XML values must match its
            // numbering; 1 is used when the attribute is absent.
            var textAlign = typedArray.GetInt(Resource.Styleable.DateTimePickerControl_TextAlign, 1);
            _textAlign = (DateTimePickerTextAlign)textAlign;
        }

        private void SetDisplayMode()
        {
            // Exits when the views are not inflated yet; Initialize calls this again later.
            // DateAndTime also needs no change because both boxes are visible in the layout.
            if (Mode == DatePickerDisplayMode.DateAndTime || _txtDisplayTime == null)
                return;

            if (Mode == DatePickerDisplayMode.DateOnly)
            {
                // Hides the unused box and stretches the remaining one to the full width.
                _txtDisplayTimeView.Visibility = ViewStates.Gone;
                _txtDisplayDateView.LayoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
            }
            else if (Mode == DatePickerDisplayMode.TimeOnly)
            {
                _txtDisplayDateView.Visibility = ViewStates.Gone;
                _txtDisplayTimeView.LayoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
            }
        }

        private void SetTextAlign()
        {
            if (_txtDisplayTime != null)
            {
                _txtDisplayTime.Gravity = AlignToGravity(TextAlign);
            }

            if (_txtDisplayDate != null)
            {
                _txtDisplayDate.Gravity = AlignToGravity(TextAlign);
            }
        }

        /// <summary>
        /// Any value outside Left, Center and Right falls back to centred text.
        /// </summary>
        private GravityFlags AlignToGravity(DateTimePickerTextAlign align)
        {
            switch (align)
            {
                case DateTimePickerTextAlign.Left:
                    return GravityFlags.Left;
                case DateTimePickerTextAlign.Center:
                    return GravityFlags.Center;
                case DateTimePickerTextAlign.Right:
                    return GravityFlags.Right;
                default:
                    return GravityFlags.Center;
            }
        }

        private void SetDateValidationTextView()
        {
            // The error background wins over the border choice, so clearing HasError restores
            // whichever of the two normal borders the XML selected.
            if (HasError)
            {
                _txtDisplayDateView.SetBackgroundResource(Resource.Drawable.textview_datetimepicker_border_error);
                _txtDisplayTimeView.SetBackgroundResource(Resource.Drawable.textview_datetimepicker_border_error);
            }
            else if (_withBorder)
            {
                _txtDisplayDateView.SetBackgroundResource(Resource.Drawable.textview_datetimepicker_border_withborder);
                _txtDisplayTimeView.SetBackgroundResource(Resource.Drawable.textview_datetimepicker_border_withborder);
            }
            else
            {
                _txtDisplayDateView.SetBackgroundResource(Resource.Drawable.textview_datetimepicker_border);
                _txtDisplayTimeView.SetBackgroundResource(Resource.Drawable.textview_datetimepicker_border);
            }

            RequestFocus();
        }
    }
}
