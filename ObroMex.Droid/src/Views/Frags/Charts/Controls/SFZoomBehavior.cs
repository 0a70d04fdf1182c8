/*
 * Extends pinch zoom so each zoom step is reported through ZoomChange before it is applied. After
 * the base handling, OnScaleDelta recomputes a zoom level for each axis that CanZoom accepts and
 * caps it at MaximumZoomLevel. GetOrigin then turns the touch point into a 0–1 origin, and Zoom is
 * called. CanZoom reads non-public Syncfusion members by reflection to learn whether the axis's
 * first series is transposed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Views;
using Com.Syncfusion.Charts;
using ObroMex.Core.Infra.ExtensionMethods;
using Object = Java.Lang.Object;

namespace ObroMex.Droid.Views.Frags.Charts.Controls
{
    public class SFZoomBehavior : ChartZoomPanBehavior
    {
        public Action<float, float, ChartAxis> ZoomChange { get; set; }


        protected override void OnScaleDelta(float manipulationX, float manipulationY, float scaleFactor)
        {
            base.OnScaleDelta(manipulationX, manipulationY, scaleFactor);

            // Plot area size, used by GetOrigin to turn pixel positions into fractions.
            var width = Chart.SeriesClipRect.Width();
            var height = Chart.SeriesClipRect.Height();

            foreach (ChartAxis chartAxis in Chart.Axes)
            {
                if (CanZoom(chartAxis))
                {
                    double currentZoom = chartAxis.ZoomFactor;
                    // ZoomFactor is the visible share of the axis, so its clamped inverse is the
                    // current zoom level. For example, 0.5 gives 2, and a scaleFactor of 1.1 makes
                    // it 2.2, which is cut to MaximumZoomLevel when that is not NaN.
                    var zoom = (float)Math.Max(1 / MinMax(currentZoom, 0, 1), 1);
                    zoom = zoom * scaleFactor;
                    if (!float.IsNaN(this.MaximumZoomLevel))
                        zoom = zoom <= this.MaximumZoomLevel ? zoom : this.MaximumZoomLevel;
                    var origin = GetOrigin(manipulationX, manipulationY, width, height, chartAxis);
                    // Listeners receive the level and origin before Zoom applies them.
                    ZoomChange?.Invoke(zoom, origin, chartAxis);

                    this.Zoom(zoom, origin, chartAxis);
                }
            }
        }

        bool CanZoom(ChartAxis chartAxis)
        {
            // RegisteredSeries and IsActualTransposed are not public members, so if either lookup
            // yields null the axis is handled as not transposed.
            var registeredSeries = typeof(ChartAxis).GetProperty("RegisteredSeries", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(chartAxis, null) as List<ChartSeries>;
            var seriesDynamicProperty = typeof(ChartSeries).GetProperty("IsActualTransposed", BindingFlags.Instance | BindingFlags.NonPublic);
            var seriesDynamicPropertyValue = seriesDynamicProperty != null && registeredSeries.IsNotNullOrEmpty() && (bool)seriesDynamicProperty.GetValue(registeredSeries?[0], null);

            // With a transposed first series the axis roles swap: a horizontal axis zooms under Y
            // or XY, and a vertical one under X or XY.
            if ((registeredSeries?.Count > 0 && registeredSeries[0] != null) && seriesDynamicPropertyValue)
            {
                if ((!chartAxis.IsVertical && ((ZoomMode == Com.Syncfusion.Charts.ZoomMode.Y) || (ZoomMode == Com.Syncfusion.Charts.ZoomMode.XY))) || (chartAxis.IsVertical && ((ZoomMode == Com.Syncfusion.Charts.ZoomMode.X) || (ZoomMode == Com.Syncfusion.Charts.ZoomMode.XY))))
                {
                    return true;
                }
            }
            else if ((chartAxis.IsVertical && ((ZoomMode == Com.Syncfusion.Charts.ZoomMode.Y) || (ZoomMode == Com.Syncfusion.Charts.ZoomMode.XY))) || (!chartAxis.IsVertical && ((ZoomMode == Com.Syncfusion.Charts.ZoomMode.X) || (ZoomMode == Com.Syncfusion.Charts.ZoomMode.XY))))
            {
                return true;
            }

            return false;
        }

        static float GetOrigin(float manipulationX, float manipulationY, float width, float height, ChartAxis chartAxis)
        {
            // This is the fraction of the plot from the axis start. For x 150, PlotOffset 50 and
            // width 400, a horizontal axis gets 0.25, or 0.75 when Inversed. Vertical values are
            // flipped because screen y grows downward.
            float value;
            if (!chartAxis.IsVertical)
                value = (float)(chartAxis.Inversed ? 1 - ((manipulationX - chartAxis.PlotOffset) / width) : (manipulationX - chartAxis.PlotOffset) / width);
            else
                value = (float)(chartAxis.Inversed ? (manipulationY - chartAxis.PlotOffset) / height : 1 - ((manipulationY - chartAxis.PlotOffset) / height));
            return value;
        }

        /// <summary>
        /// Clamps value into the range from min to max.
        /// </summary>
        double MinMax(double value, double min, double max)
        {
            if (value > max)
                return max;
            if (value < min)
                return min;
            return value;
        }
    }
}
