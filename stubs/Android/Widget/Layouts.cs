// Stand-in for the Android platform's layouts and simple widgets (Android.Widget): they hold children and
// state; no measuring or drawing.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        RightOf = 1,
        Above = 2,
        Below = 3,
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Orientation Orientation { get; set; }
        public float WeightSum { get; set; } = -1;
        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (source is LayoutParams l)
                {
                    Weight = l.Weight;
                    Gravity = l.Gravity;
                }
            }

            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public IReadOnlyDictionary<LayoutRules, int> Rules => _rules;
            public void AddRule(LayoutRules verb) => _rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => _rules[verb] = subject;
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ScrollY { get; private set; }

        public bool FullScroll(FocusSearchDirection direction)
        {
            var old = ScrollY;
            // The scroll jumps to its end at once, so ScrollY is final on return. Android scrolls
            // smoothly by default.
            ScrollY = direction == FocusSearchDirection.Down ? Math.Max(0, (GetChildAt(0)?.Height ?? 0) - Height) : 0;
            if (old != ScrollY)
                OnScrollChanged(0, ScrollY, 0, old);
            return old != ScrollY;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Drawable Drawable { get; private set; }
        public ColorFilter ColorFilter { get; private set; }

        public virtual void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public virtual void SetImageResource(int resId) => Drawable = Drawable.FromResource(resId);
        public void SetColorFilter(Color color) => ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
    }

    public class NumberPicker : LinearLayout
    {
        int _value;
        string[] _displayed;

        public NumberPicker(Context context) : base(context)
        {
        }

        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected NumberPicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Changing MinValue or MaxValue here leaves Value as it is, even out of range. Android
        /// pulls the value into the new range.
        /// </summary>
        public int MinValue { get; set; }
        public int MaxValue { get; set; }

        public int Value
        {
            get => _value;
            set
            {
                var clamped = Math.Max(MinValue, Math.Min(MaxValue, value));
                if (clamped == _value)
                    return;
                var old = _value;
                _value = clamped;
                // ValueChanged fires on every change, including changes made from code. Android's
                // NumberPicker notifies its listener only for changes made by the user.
                ValueChanged?.Invoke(this, new ValueChangeEventArgs(old, clamped));
            }
        }

        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        public string[] GetDisplayedValues() => _displayed;
        public void SetDisplayedValues(string[] displayedValues) => _displayed = displayedValues;

        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(int oldVal, int newVal)
            {
                OldVal = oldVal;
                NewVal = newVal;
            }

            public int OldVal { get; }
            public int NewVal { get; }
        }
    }

    public class TimePicker : FrameLayout
    {
        readonly bool _is24;
        readonly NumberPicker _hour, _minute, _amPm;
        IOnTimeChangedListener _listener;

        public TimePicker(Context context) : this(context, false)
        {
        }

        internal TimePicker(Context context, bool is24HourView) : base(context)
        {
            _is24 = is24HourView;
            var spinners = new LinearLayout(context);
            AddView(spinners);
            spinners.AddView(_hour = new NumberPicker(context) { MinValue = is24HourView ? 0 : 1, MaxValue = is24HourView ? 23 : 12 });
            spinners.AddView(_minute = new NumberPicker(context) { MinValue = 0, MaxValue = 59 });
            if (!is24HourView)
            {
                spinners.AddView(_amPm = new NumberPicker(context) { MinValue = 0, MaxValue = 1 });
                _amPm.SetDisplayedValues(new[] { "AM", "PM" });
            }
            EventHandler<NumberPicker.ValueChangeEventArgs> changed = (s, e) => _listener?.OnTimeChanged(this, Hour, Minute);
            _hour.ValueChanged += changed;
            _minute.ValueChanged += changed;
            if (_amPm != null)
                _amPm.ValueChanged += changed;
        }

        protected TimePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int Hour => _is24 ? _hour.Value : _hour.Value % 12 + (_amPm.Value == 1 ? 12 : 0);
        public int Minute => _minute.Value;

        public bool Is24HourView() => _is24;
        public void SetOnTimeChangedListener(IOnTimeChangedListener listener) => _listener = listener;

        internal void UpdateTime(int hourOfDay, int minute)
        {
            var listener = _listener;
            _listener = null;
            if (_is24)
                _hour.Value = hourOfDay;
            else
            {
                _amPm.Value = hourOfDay >= 12 ? 1 : 0;
                _hour.Value = hourOfDay % 12 == 0 ? 12 : hourOfDay % 12;
            }
            _minute.Value = minute;
            _listener = listener;
        }

        public interface IOnTimeChangedListener
        {
            void OnTimeChanged(TimePicker view, int hourOfDay, int minute);
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }

        protected DatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        public long MinDate { get; set; }
        public long MaxDate { get; set; }

        /// <summary>
        /// The date is stored as given, without clamping to MinDate and MaxDate, unlike Android.
        /// </summary>
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }

    public class Toast : Java.Lang.Object
    {
        public Toast(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public View View { get; set; }
        public ToastLength Duration { get; set; }
        public string Text { get; private set; }
        public GravityFlags Gravity { get; private set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };

        /// <summary>
        /// The offsets are ignored here; Android shifts the toast by them.
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;
        public void Show() => Application.Host?.ShowToast(this);
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }
}
