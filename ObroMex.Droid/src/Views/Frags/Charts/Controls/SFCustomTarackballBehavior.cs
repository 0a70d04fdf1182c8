/*
 * Turns the chart trackball into callbacks instead of drawn labels. Each time labels are generated
 * it clears earlier output, then reports each touched point's metadata through TrackballMove.
 * Lifting the finger raises ClearTrackball, and DrawLabel draws nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Com.Syncfusion.Charts;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;

namespace ObroMex.Droid.Views.Frags.Charts.Controls
{
    public class SFCustomTarackballBehavior : ChartTrackballBehavior
    {
        public Action<string, DateTime, SeriesNames, bool> TrackballMove { get; set; }
        public Action ClearTrackball { get; set; }

        protected override void OnLabelsGenerated(List<ChartPointInfo> p0)
        {
            base.OnLabelsGenerated(p0);
            ClearTrackball?.Invoke();
            // Points are cast to SFDataPoint, and the full sequence is passed alongside each point
            // to GetPointMetaData.
            var points = p0.Select(p => p.ChartDataPoint).Cast<SFDataPoint>();
            
            foreach (var point in points)
            {
                var metaData = ChartHelper.GetPointMetaData(point, points);

                // An all-default tuple ends the loop, so points after it are not reported.
                if (metaData == (null, default, default, default))
                    return;

                TrackballMove?.Invoke(metaData.Item1, metaData.Item2, metaData.Item3, metaData.Item4);
            }

        }

        protected override void OnTouchUp(float p0, float p1)
        {
            base.OnTouchUp(p0, p1);
            ClearTrackball?.Invoke();
        }

        /// <summary>
        /// Left empty, so this override draws no label.
        /// </summary>
        protected override void DrawLabel(Canvas p0, ChartPointInfo p1, RectF p2)
        {

        }
    }

}
