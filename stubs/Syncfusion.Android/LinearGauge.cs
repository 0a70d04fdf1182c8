// Stand-in for the Android linear gauge control (Com.Syncfusion.Gauges.SfLinearGauge): it holds scales, ranges and
// annotations as set on it and draws nothing. Only the members ObroMex calls.
using System.Collections.ObjectModel;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace Com.Syncfusion.Gauges.SfLinearGauge
{
    public class SfLinearGauge : FrameLayout
    {
        public SfLinearGauge(Context context) : base(context)
        {
        }

        public SfLinearGauge(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public enum Orientation
        {
            Horizontal,
            Vertical
        }

        public LinearLabel Header { get; set; }
        public ObservableCollection<LinearScale> Scales { get; } = new ObservableCollection<LinearScale>();
        public ObservableCollection<LinearGaugeAnnotation> Annotations { get; } = new ObservableCollection<LinearGaugeAnnotation>();
        internal Orientation GaugeOrientation { get; private set; }

        public void SetOrientation(Orientation orientation) => GaugeOrientation = orientation;

        /// <summary>
        /// Only the empty frame is invalidated; the Syncfusion gauge redraws its scales, ranges and
        /// annotations here.
        /// </summary>
        public void RefreshGauge() => Invalidate();
    }

    public class LinearLabel
    {
    }

    public enum LinearScaleDirection
    {
        Forward,
        LeftToRight
    }

    public enum ViewAlignment
    {
        Center,
        Near,
        Far
    }

    public class LinearScale
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100;
        public double Interval { get; set; }
        public double Offset { get; set; }
        public double ScaleBarSize { get; set; }
        public int ScaleBarColor { get; set; }
        public LinearScaleDirection ScaleDirection { get; set; }
        public bool ShowLabels { get; set; } = true;
        public bool ShowTicks { get; set; } = true;
        public ObservableCollection<LinearRange> Ranges { get; } = new ObservableCollection<LinearRange>();
    }

    public class LinearRange
    {
        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public double StartWidth { get; set; }
        public double EndWidth { get; set; }
        public double Offset { get; set; }
        public int Color { get; set; }
        public ObservableCollection<GaugeGradientStop> GradientStops { get; set; }
    }

    public class GaugeGradientStop
    {
        public double Value { get; set; }
        public int Color { get; set; }
    }

    public class LinearGaugeAnnotation
    {
        public double ScaleValue { get; set; }
        public ViewAlignment HorizontalViewAlignment { get; set; }
        public Android.Views.View View { get; set; }
        public PointF ViewMargin { get; set; } = new PointF(0, 0);
    }
}
