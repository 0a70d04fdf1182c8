// Stand-in for the Android scheduler control (Com.Syncfusion.Schedule): it holds its settings and appointments and
// draws nothing. Like the control, it asks for each appointment's view (AppointmentLoaded) when appointments are set,
// shows those views as its children and reports a tap on one as CellTapped; moving to a date reports the new week
// (VisibleDatesChanged), as a swipe across it does. Each appointment is shown in a cell labelled with its day and slot.
// Only the members ObroMex calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Com.Syncfusion.Schedule.Enums;
using Java.Util;

namespace Com.Syncfusion.Schedule
{
    public class SfSchedule : FrameLayout
    {
        IEnumerable _itemsSource;
        Calendar _moveToDate;

        public SfSchedule(Context context) : base(context)
        {
        }

        public event EventHandler<AppointmentLoadedEventArgs> AppointmentLoaded;
        public event EventHandler<CellTappedEventArgs> CellTapped;
        public event EventHandler<VisibleDatesChangedEventArgs> VisibleDatesChanged;

        public Locale Locale { get; set; }
        public ScheduleView ScheduleView { get; set; }
        public int FirstDayOfWeek { get; set; } = 1;
        public double HeaderHeight { get; set; }
        public double ViewHeaderHeight { get; set; }
        public double TimeIntervalHeight { get; set; }
        public ViewHeaderStyle ViewHeaderStyle { get; set; }
        public WeekViewSettings WeekViewSettings { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                _itemsSource = value;
                RemoveAllViews();
                foreach (var appointment in value?.OfType<ScheduleAppointment>() ?? Enumerable.Empty<ScheduleAppointment>())
                {
                    var args = new AppointmentLoadedEventArgs(appointment);
                    AppointmentLoaded?.Invoke(this, args);
                    // The cell where the control draws the appointment: its day's column and its time slot's row.
                    var start = DateTimeOffset.FromUnixTimeMilliseconds(appointment.StartTime?.TimeInMillis ?? 0).ToLocalTime();
                    var cell = new ScheduleCell(Context);
                    cell.AddView(new TextView(Context) { Text = start.ToString("ddd dd/MM HH:mm") });
                    cell.AddView(args.View ?? new TextView(Context) { Text = appointment.Subject });
                    cell.Click += (s, e) => CellTapped?.Invoke(this, new CellTappedEventArgs(appointment));
                    AddView(cell);
                }
            }
        }

        // Once shown, the control reports the week it shows: the current one, or the one it was moved to.
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            MoveToDate = _moveToDate ?? Calendar.Instance;
        }

        // A finger swiped across the week view moves to the next (leftwards) or previous week.
        float _downX;

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
                _downX = e.X;
            else if (e.Action == MotionEventActions.Up && Math.Abs(e.X - _downX) > 100 && _moveToDate != null)
            {
                var date = Calendar.Instance;
                date.TimeInMillis = _moveToDate.TimeInMillis + (e.X < _downX ? 7L : -7L) * 24 * 3600 * 1000;
                MoveToDate = date;
            }
            return true;
        }

        // The week shown starts on FirstDayOfWeek (1 = Sunday ... 7 = Saturday, as java.util.Calendar counts).
        public Calendar MoveToDate
        {
            get => _moveToDate;
            set
            {
                _moveToDate = value;
                if (value == null)
                    return;
                var day = DateTimeOffset.FromUnixTimeMilliseconds(value.TimeInMillis).ToLocalTime().Date;
                var start = day.AddDays(-(((int)day.DayOfWeek + 1 - FirstDayOfWeek + 7) % 7));
                var dates = Enumerable.Range(0, 7).Select(i =>
                {
                    var date = Calendar.Instance;
                    date.TimeInMillis = new DateTimeOffset(start.AddDays(i)).ToUnixTimeMilliseconds();
                    return date;
                }).ToList();
                VisibleDatesChanged?.Invoke(this, new VisibleDatesChangedEventArgs(dates));
            }
        }
    }

    public class ScheduleCell : LinearLayout
    {
        public ScheduleCell(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
        }
    }

    public class ScheduleAppointment
    {
        public Calendar StartTime { get; set; }
        public Calendar EndTime { get; set; }
        public string Subject { get; set; }
    }

    public class AppointmentLoadedEventArgs : EventArgs
    {
        internal AppointmentLoadedEventArgs(ScheduleAppointment appointment)
        {
            Appointment = appointment;
        }

        public ScheduleAppointment Appointment { get; }
        public View View { get; set; }
    }

    public class CellTappedEventArgs : EventArgs
    {
        internal CellTappedEventArgs(ScheduleAppointment appointment)
        {
            ScheduleAppointment = appointment;
        }

        public ScheduleAppointment ScheduleAppointment { get; }
    }

    public class VisibleDatesChangedEventArgs : EventArgs
    {
        internal VisibleDatesChangedEventArgs(IList<Calendar> visibleDates)
        {
            VisibleDates = visibleDates;
        }

        public IList<Calendar> VisibleDates { get; }
    }

    public class ViewHeaderStyle
    {
        public int BackgroundColor { get; set; }
        public int DayTextColor { get; set; }
        public int DateTextColor { get; set; }
        public int DayTextSize { get; set; }
        public int DateTextSize { get; set; }
        public Typeface DayTextStyle { get; set; }
        public Typeface DateTextStyle { get; set; }
    }

    public class WeekViewSettings
    {
        public double StartHour { get; set; }
        public double EndHour { get; set; } = 24;
        public double WorkStartHour { get; set; }
        public double WorkEndHour { get; set; } = 24;
        public int TimeSlotBorderColor { get; set; }
        public int TimeSlotBorderStrokeWidth { get; set; }
        public int VerticalLineColor { get; set; }
        public int VerticalLineStrokeWidth { get; set; }
        public WeekLabelSettings WeekLabelSettings { get; set; }
    }

    public class WeekLabelSettings
    {
        public string TimeFormat { get; set; }
        public int TimeLabelColor { get; set; }
    }
}

namespace Com.Syncfusion.Schedule.Enums
{
    public enum ScheduleView
    {
        WeekView
    }
}
