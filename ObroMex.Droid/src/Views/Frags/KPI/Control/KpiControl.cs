/*
 * Draws a vertical linear gauge for a KPI from the BreedingWindow of the bound KpiWrapper. The
 * gauge is built once, when bound data first arrives. A transparent scale covers the window's
 * minimum to maximum, coloured ranges are added according to the graph type, and value labels mark
 * the start of each range and the end of the last. A triangle pointer marks the current value when
 * one is set. The range helpers only build Syncfusion range objects; CreateView adds them to the
 * scale and refreshes the gauge at the end.
 */
using System.Collections.ObjectModel;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.KPI.Wrappers;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.Views.Frags.KPI.Control
{
    public class KpiControl : MvxFrameControl
    {
        private Com.Syncfusion.Gauges.SfLinearGauge.SfLinearGauge _linearGauge;

        /// <summary>
        /// Null when the DataContext is not a KpiWrapper.
        /// </summary>
        public KpiWrapper CurrentVm => DataContext as KpiWrapper;

        public KpiControl(Context context, IAttributeSet attrs) : this(MvxAttributeHelpers.ReadTemplateId(context, attrs), context, attrs)
        {
        }

        public KpiControl(int templateId, Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            // DelayBind waits until binding data is available. The Content check stops a later
            // rebind from building a second gauge, so the gauge itself is built from the first
            // data context only.
            this.DelayBind(() =>
            {
                if (Content == null)
                {
                    CreateView();
                }
            });
        }

        private void CreateView()
        {
            Content = AndroidBindingContext
                .BindingInflate(Resource.Layout.comp_kpi_linear_indicator, this);
            _linearGauge = FindViewById<Com.Syncfusion.Gauges.SfLinearGauge.SfLinearGauge>(Resource.Id.linearGauge);

            var breeding = CurrentVm.BreedingWindow;
            
            _linearGauge.SetBackgroundColor(Color.Transparent);
            _linearGauge.Header =
                new Com.Syncfusion.Gauges.SfLinearGauge.LinearLabel();

            _linearGauge.SetOrientation(Com.Syncfusion.Gauges.SfLinearGauge.SfLinearGauge.Orientation.Vertical);

            // Ticks, labels and the scale bar are all hidden, so only the ranges and the custom
            // annotations below are visible.
            var scale = new Com.Syncfusion.Gauges.SfLinearGauge.LinearScale
            {
                ScaleDirection = Com.Syncfusion.Gauges.SfLinearGauge.LinearScaleDirection.Forward,
                ShowTicks = false,
                ShowLabels = false,
                ScaleBarColor = (int)Color.Transparent,
                Minimum = breeding.MinValue,
                Maximum = breeding.MaxValue,
                Interval = 1,
                ScaleBarSize = 20,
            };

            _linearGauge.Scales.Add(scale);

            for (int i = 0; i < breeding.Ranges.Count; i++)
            {
                RangeInfoWrapper range = breeding.Ranges[i];
                bool isLast = i == breeding.Ranges.Count - 1;
                bool isFirst = i == 0;

                switch (breeding.GraphType)
                {
                    // Gradient draws a single range over the whole scale, built on the first
                    // iteration only. Later iterations add no range but still add their labels.
                    case Core.Enums.KpiGraphType.Gradient:
                        if (isFirst)
                        {
                            var linearRange = new Com.Syncfusion.Gauges.SfLinearGauge.LinearRange
                            {
                                StartWidth = 10,
                                EndWidth = 10,
                                StartValue = scale.Minimum,
                                EndValue = scale.Maximum,
                            };

                            var gradientStops = new ObservableCollection<Com.Syncfusion.Gauges.SfLinearGauge.GaugeGradientStop>();

                            // Each GradientColor entry pairs a scale value with a colour string
                            // and becomes one gradient stop.
                            foreach (var gradientColor in breeding.GradientColor)
                            {
                                gradientStops.Add(new Com.Syncfusion.Gauges.SfLinearGauge.GaugeGradientStop
                                {
                                    Value = gradientColor.Item1, 
                                    Color = (int) AppThemeUtil.GetAppColor(gradientColor.Item2)
                                });
                            }
                            linearRange.GradientStops = gradientStops;
                            scale.Ranges.Add(linearRange);
                        }

                        break;
                    case Core.Enums.KpiGraphType.Bar:
                    {
                        var linearRange = GetRangeBar(range);

                        scale.Ranges.Add(linearRange);
                        break;
                    }
                    case Core.Enums.KpiGraphType.EnhancedBar:
                        {
                            // Indexing with i - 1 works because every EnhancedBar iteration adds
                            // exactly one range to this new scale.
                            var prevRange = isFirst ? null : scale.Ranges[i - 1];
                            // Widths continue from one range to the next. The first range runs
                            // from -5 to -9, the second from -9 to -13, and so on, each shifted by
                            // the offset of -4.
                            var linearRange = GetRangeEnhancedBar(range, prevRange, -5, -4);
                            scale.Ranges.Add(linearRange);
                            break;
                        }
                }

                //range label - start value
                _linearGauge.Annotations.Add(AddLabelRangeAnnotations(range.StartValue, isLast));

                if (isLast)
                    _linearGauge.Annotations.Add(AddLabelRangeAnnotations(range.EndValue, isLast));
            }

            if (breeding.CurrentValue.HasValue)
            {
                // The pointer is a tinted triangle icon drawn at 100 by 100 pixels.
                var pointerImage = new ImageView(_linearGauge.Context);
                pointerImage.SetImageDrawable(AppThemeUtil.GetIcon(_linearGauge.Context, "triangle_background"));
                pointerImage.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(100, 100);
                pointerImage.SetColorFilter(AppThemeUtil.GetAppColor("#003040"));

                var pointer = new Com.Syncfusion.Gauges.SfLinearGauge.LinearGaugeAnnotation
                {
                    ScaleValue = breeding.CurrentValue.Value,
                    HorizontalViewAlignment = Com.Syncfusion.Gauges.SfLinearGauge.ViewAlignment.Near,
                    View = pointerImage,
                };

                // Keeps the default X margin and sets the Y margin to 20.
                pointer.ViewMargin = new PointF(pointer.ViewMargin.X, 20);

                _linearGauge.Annotations.Add(pointer);
            }

            // Called after all scales, ranges and annotations have been added, so the gauge draws
            // them.
            _linearGauge.RefreshGauge();
        }



        /// <summary>
        /// The widths are used exactly as computed, negative values included. The start argument
        /// matters only for the first range, because later ranges take the previous range's
        /// EndWidth.
        /// </summary>
        private Com.Syncfusion.Gauges.SfLinearGauge.LinearRange GetRangeEnhancedBar(RangeInfoWrapper range,
            Com.Syncfusion.Gauges.SfLinearGauge.LinearRange prevRange, int start, int offset)
        {
            double startWidth = start;

            if (prevRange != null)
                startWidth = prevRange.EndWidth;

            double endWidth = startWidth + offset;

            return new Com.Syncfusion.Gauges.SfLinearGauge.LinearRange
            {
                Offset = 15,
                StartWidth = startWidth,
                EndWidth = endWidth,
                StartValue = range.StartValue,
                EndValue = range.EndValue,
                Color = (int)AppThemeUtil.GetAppColor(range.Color)
            };
        }

        private Com.Syncfusion.Gauges.SfLinearGauge.LinearRange GetRangeBar(RangeInfoWrapper range)
        {
            return new Com.Syncfusion.Gauges.SfLinearGauge.LinearRange
            {
                StartWidth = 10,
                EndWidth = 10,
                StartValue = range.StartValue,
                EndValue = range.EndValue,
                Color = (int)AppThemeUtil.GetAppColor(range.Color)
            };
        }

        private Com.Syncfusion.Gauges.SfLinearGauge.LinearGaugeAnnotation AddLabelRangeAnnotations(double value, bool isLast)
        {
            // The label text is the number followed by PrefixLabel, so a value of 12.5 with a
            // PrefixLabel of "%" shows "12.5%".
            var label = new TextView(Context)
            { Text = value + CurrentVm.PrefixLabel };

            label.SetTypeface(AppThemeUtil.GetFont("Fonts/GuardianSans-Light.otf"), TypefaceStyle.Normal);
            label.SetTextColor(AppThemeUtil.GetAppColor("#003040"));

            var annotation = new Com.Syncfusion.Gauges.SfLinearGauge.LinearGaugeAnnotation
            {
                ScaleValue = value,
                HorizontalViewAlignment = Com.Syncfusion.Gauges.SfLinearGauge.ViewAlignment.Far,
                View = label,
            };

            // Every label gets a Y margin of -25. Labels of the last range also have their X
            // margin reduced by 15 from the default.
            var offSetEndY = -25;
            var offSetEndX = annotation.ViewMargin.X;

            if (isLast)
            {
                offSetEndX -= 15;
            }

            annotation.ViewMargin = new PointF(offSetEndX, offSetEndY);

            return annotation;
        }
    }
}
