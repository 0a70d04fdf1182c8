/*
 * Syncfusion series types that supply their own renderer view: the area series draws in a software
 * layer, and the stacking column series uses a plain renderer.
 */
using Android.Graphics;
using Com.Syncfusion.Charts;

namespace ObroMex.Droid.Views.Frags.Charts
{
    public class CustomAreaSeries : AreaSeries
    {
        protected override SeriesRenderer GetView()
        {
            var view = new SeriesRenderer(this.Chart.Context);
            // A software layer draws this series without hardware acceleration.
            view.SetLayerType(Android.Views.LayerType.Software, null);
            return view;
        }
    }

    public class CustomStackingColumnSeries : StackingColumnSeries
    {
        protected override SeriesRenderer GetView()
        {
            return new SeriesRenderer(this.Chart.Context);
        }
    }
}
