// Stand-in for the Android chart control (Com.Syncfusion.Charts): it holds axes, series, behaviors and
// annotations as set on it and draws nothing. Only the members ObroMex calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Com.Syncfusion.Charts
{
    public class SfChart : ViewGroup
    {
        ChartAxis _primaryAxis;
        ChartAxis _secondaryAxis;

        public SfChart(Context context) : base(context)
        {
            Series.CollectionChanged += (s, e) => Attach(e.NewItems, item => ((ChartSeries)item).Attach(this));
            Behaviors.CollectionChanged += (s, e) => Attach(e.NewItems, item => ((ChartBehavior)item).Chart = this);
        }

        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();
        public ObservableCollection<ChartBehavior> Behaviors { get; } = new ObservableCollection<ChartBehavior>();
        public ObservableCollection<ChartAnnotation> Annotations { get; } = new ObservableCollection<ChartAnnotation>();

        public ChartAxis PrimaryAxis
        {
            get => _primaryAxis;
            set => _primaryAxis = Orient(value, false);
        }

        public ChartAxis SecondaryAxis
        {
            get => _secondaryAxis;
            set => _secondaryAxis = Orient(value, true);
        }

        public IList<ChartAxis> Axes =>
            new[] { PrimaryAxis, SecondaryAxis }.Concat(Series.OfType<CartesianSeries>().Select(s => s.YAxis)).Where(a => a != null).Distinct().ToList();

        public RectF SeriesClipRect => new RectF(0, 0, Width, Height);

        /// <summary>
        /// This stub handles no gestures, so these events fire only through the internal On...
        /// methods below; Syncfusion raises them from pinch and pan.
        /// </summary>
        public event EventHandler<ZoomStartEventArgs> ZoomStart;
        public event EventHandler<ZoomEndEventArgs> ZoomEnd;
        public event EventHandler<ResetZoomEventArgs> ResetZoom;

        // Position of a value on the plot area along the axis' visible window (the axis range comes from its
        // Minimum/Maximum when set, else from 0..1); vertical axes grow upwards.
        public float ValueToPoint(ChartAxis axis, double value)
        {
            if (axis == null)
                return 0;
            // Without Minimum/Maximum this stub maps values over 0..1, whereas Syncfusion uses the
            // range computed from the series data. Inversed and PlotOffset are ignored here,
            // though Syncfusion honours both.
            var (min, max) = axis is NumericalAxis n ? (n.Minimum ?? 0, n.Maximum ?? 1) : (0d, 1d);
            var start = min + (max - min) * axis.ZoomPosition;
            var span = (max - min) * axis.ZoomFactor;
            var ratio = span == 0 ? 0 : (value - start) / span;
            return axis.IsVertical ? (float)((1 - ratio) * Height) : (float)(ratio * Width);
        }

        internal void OnZoomStart() => ZoomStart?.Invoke(this, new ZoomStartEventArgs());
        internal void OnZoomEnd() => ZoomEnd?.Invoke(this, new ZoomEndEventArgs());
        internal void OnResetZoom() => ResetZoom?.Invoke(this, new ResetZoomEventArgs());

        static ChartAxis Orient(ChartAxis axis, bool vertical)
        {
            if (axis != null)
                axis.IsVertical = vertical;
            return axis;
        }

        static void Attach(IList items, Action<object> attach)
        {
            foreach (var item in items ?? Array.Empty<object>())
                attach(item);
        }

        public class ZoomStartEventArgs : EventArgs
        {
        }

        public class ZoomEndEventArgs : EventArgs
        {
        }

        public class ResetZoomEventArgs : EventArgs
        {
        }
    }

    public enum Visibility
    {
        Visible,
        Gone
    }

    public abstract class ChartSeries
    {
        public SfChart Chart { get; private set; }
        public IEnumerable ItemsSource { get; set; }
        public bool EnableAnimation { get; set; }
        public string Label { get; set; }
        public Visibility Visibility { get; set; }
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public float Alpha { get; set; } = 1f;
        internal SeriesRenderer Renderer { get; private set; }

        protected virtual SeriesRenderer GetView() => new SeriesRenderer(Chart.Context);

        internal void Attach(SfChart chart)
        {
            Chart = chart;
            Renderer = GetView();
        }
    }

    public abstract class CartesianSeries : ChartSeries
    {
        public string XBindingPath { get; set; }
        public ChartAxis YAxis { get; set; }
    }

    public abstract class XyDataSeries : CartesianSeries
    {
        public string YBindingPath { get; set; }
    }

    public class LineSeries : XyDataSeries
    {
    }

    public class AreaSeries : XyDataSeries
    {
        public Color StrokeColor { get; set; }
    }

    public class StackingColumnSeries : XyDataSeries
    {
    }

    public class RangeAreaSeries : CartesianSeries
    {
        public string High { get; set; }
        public string Low { get; set; }
    }

    public class SeriesRenderer : View
    {
        public SeriesRenderer(Context context) : base(context)
        {
        }
    }

    public enum AxisElementPosition
    {
        Outside
    }

    public enum DateTimeIntervalType
    {
        Auto,
        Days
    }

    public abstract class ChartAxis
    {
        public bool IsVertical { get; internal set; }
        public bool Inversed { get; set; }
        public float PlotOffset { get; set; }
        public double ZoomFactor { get; set; } = 1;
        public double ZoomPosition { get; set; }
        public bool OpposedPosition { get; set; }
        public bool ShowMajorGridLines { get; set; } = true;
        public bool ShowMinorGridLines { get; set; }
        public AxisElementPosition TickPosition { get; set; }
        public ChartAxisLabelStyle LabelStyle { get; set; } = new ChartAxisLabelStyle();
        public ChartLineStyle MajorGridLineStyle { get; set; } = new ChartLineStyle();
        public ChartLineStyle MajorTickStyle { get; set; } = new ChartLineStyle();

        public event EventHandler<LabelCreatedEventArgs> LabelCreated;

        internal void OnLabelCreated(ChartAxisLabel label) => LabelCreated?.Invoke(this, new LabelCreatedEventArgs(label));

        public class LabelCreatedEventArgs : EventArgs
        {
            internal LabelCreatedEventArgs(ChartAxisLabel label)
            {
                AxisLabel = label;
            }

            public ChartAxisLabel AxisLabel { get; }
        }
    }

    public class ChartAxisLabel
    {
        internal ChartAxisLabel(double position, string content)
        {
            Position = position;
            LabelContent = content;
        }

        public double Position { get; }
        public string LabelContent { get; set; }
    }

    public class ChartAxisLabelStyle
    {
        public AxisElementPosition LabelsPosition { get; set; }
        public Color TextColor { get; set; }
    }

    public class ChartLineStyle
    {
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
    }

    public class NumericalAxis : ChartAxis
    {
        public double? Minimum { get; set; }
        public double? Maximum { get; set; }
        public double? Interval { get; set; }
        public ObservableCollection<NumericalStripLine> StripLines { get; } = new ObservableCollection<NumericalStripLine>();
    }

    public class DateTimeAxis : ChartAxis
    {
        public double? Interval { get; set; }
        public bool AutoIntervalOnZoomingEnabled { get; set; } = true;
        public DateTimeIntervalType ActualIntervalType { get; internal set; }
    }

    public class NumericalStripLine
    {
        public double Start { get; set; }
        public double Width { get; set; }
        public Color FillColor { get; set; }
    }

    public class ChartPointInfo
    {
        internal ChartPointInfo(object dataPoint)
        {
            ChartDataPoint = dataPoint;
        }

        public object ChartDataPoint { get; }
    }

    public enum ZoomMode
    {
        X,
        Y,
        XY
    }

    public abstract class ChartBehavior
    {
        public SfChart Chart { get; internal set; }
    }

    public class ChartTrackballBehavior : ChartBehavior
    {
        public bool ShowLabel { get; set; }
        public bool ShowLine { get; set; }

        /// <summary>
        /// These hooks are empty. The stub draws no trackball line or labels, unlike Syncfusion.
        /// </summary>
        protected virtual void OnLabelsGenerated(List<ChartPointInfo> p0)
        {
        }

        protected virtual void OnTouchUp(float p0, float p1)
        {
        }

        protected virtual void DrawLabel(Canvas p0, ChartPointInfo p1, RectF p2)
        {
        }
    }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public ZoomMode ZoomMode { get; set; } = ZoomMode.XY;
        public bool ZoomingEnabled { get; set; } = true;
        public float MaximumZoomLevel { get; set; } = float.NaN;

        // Shows the window of 1/zoomLevel of the axis around origin (0..1 along the axis).
        public void Zoom(float zoomLevel, float origin, ChartAxis axis)
        {
            var factor = 1 / Math.Max(zoomLevel, 1f);
            axis.ZoomFactor = factor;
            axis.ZoomPosition = Math.Clamp(origin - factor * origin, 0, 1 - factor);
        }

        public void Reset()
        {
            foreach (var axis in Chart?.Axes ?? new List<ChartAxis>())
            {
                axis.ZoomFactor = 1;
                axis.ZoomPosition = 0;
            }
            Chart?.OnResetZoom();
        }

        protected virtual void OnScaleDelta(float manipulationX, float manipulationY, float scaleFactor)
        {
        }
    }

    public enum ChartCoordinateUnit
    {
        Axis
    }

    // Start/Center/End keep the order of the app's own alignment enum, which the app assigns to HorizontalAlignment.
    public enum ChartAnnotationAlignment
    {
        Start,
        Center,
        End,
        Near
    }

    public abstract class ChartAnnotation
    {
        public ChartCoordinateUnit CoordinateUnit { get; set; }
        public object X1 { get; set; }
        public object Y1 { get; set; }
        public ChartAnnotationAlignment HorizontalAlignment { get; set; }
        public ChartAnnotationAlignment VerticalAlignment { get; set; }
    }

    public class ViewAnnotation : ChartAnnotation
    {
        public View View { get; set; }
    }
}
