/*
 * Syncfusion range area series whose GetView builds a plain SeriesRenderer on the chart's context
 * and puts it on a software layer, so it is drawn without hardware acceleration.
 */
using Android.Graphics;
using Com.Syncfusion.Charts;

namespace ObroMex.Droid.CustomControls.Charts
{
    public class CustomRangeAreaSeries : RangeAreaSeries
    {
        protected override SeriesRenderer GetView()
        {
            var renderer = new SeriesRenderer(Chart.Context);
            renderer.SetLayerType(Android.Views.LayerType.Software, null);
            return renderer;
        }

    }
}
