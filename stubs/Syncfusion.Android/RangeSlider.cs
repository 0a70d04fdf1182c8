// Stand-in for the Android range slider control (Com.Syncfusion.Sfrangeslider): it holds its settings and value,
// draws nothing, and raises ValueChanged when its value is set. Only the members ObroMex calls.
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace Com.Syncfusion.Sfrangeslider
{
    public class SfRangeSlider : FrameLayout
    {
        double _value;

        public SfRangeSlider(Context context) : base(context)
        {
        }

        public SfRangeSlider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SfRangeSlider(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public SfRangeSlider(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        // Set by the user dragging the knob (the device picks a value); every change is reported.
        public double Value
        {
            get => _value;
            set
            {
                if (_value == value)
                    return;
                _value = value;
                ValueChanged?.Invoke(this, new ValueChangedEventArgs(value));
            }
        }

        public bool ShowRange { get; set; }
        public bool ShowValueLabel { get; set; }
        public Color KnobColor { get; set; }
        public Color TrackSelectionColor { get; set; }
        public double ThumbSize { get; set; }
        public double TrackSelectionStroke { get; set; }
        public double TrackStroke { get; set; }
        public TickPlacement TickPlacement { get; set; }
        public ToolTipPlacement ToolTipPlacement { get; set; }
    }

    public class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }

    public enum TickPlacement
    {
        Inline
    }

    public enum ToolTipPlacement
    {
        BothSides
    }
}
