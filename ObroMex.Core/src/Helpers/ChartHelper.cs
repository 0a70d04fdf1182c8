/*
 * Turns chart data into legend entries and Syncfusion-style data points, and formats a tapped
 * point for display. GetChartLegendItem maps each SeriesNames value to a translated title, icon,
 * color and a series Setting (type, line and area colors, stroke thickness), and AddChartLegend
 * appends that item when the setup allows it. GetSFDataPoint turns PointModel lists into
 * SFDataPoint collections, tagging each point with its series and shifting its time through
 * SeriesTimeHelper. GetPointMetaData later reads those tags back to build the shown text.
 * FindSeriesMaxValue scans one named series for its largest Y value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Infra;
using ObroMex.Core.Converters;

namespace ObroMex.Core.Helpers
{
        /// <summary>
        /// Stateless helper: every member is static and works only on its arguments, the
        /// TextSourceValueConverter singleton and the log service.
        /// </summary>
        public static class ChartHelper
        {
                /// <summary>
                /// Adds nothing when setupInfo is null or ShowInLegend is false, so callers can
                /// pass a missing setup without checking. When an item is added, legendItems must
                /// not be null.
                /// </summary>
                public static void AddChartLegend(List<ChartLegendItem> legendItems, SetupInfoModel setupInfo, SeriesNames seriesNames)
                {
                        if (setupInfo != null && setupInfo.ShowInLegend)
                        {
                                legendItems.Add(GetChartLegendItem(seriesNames));
                        }
                }

                /// <summary>
                /// Always returns a new item, even for series with no branch of their own, so
                /// callers never get null.
                /// </summary>
                public static ChartLegendItem GetChartLegendItem(SeriesNames seriesName)
                {
                        // The shared converter supplies translated titles by resource key; each
                        // case passes its own key.
                        var legend = TextSourceValueConverter.Instance;
                        // The nested initializer writes into the Setting object that
                        // ChartLegendItem already creates; it does not build a new one.
                        // StrokeThickness 3 is the default that only a few cases below override.
                        ChartLegendItem legendItem = new ChartLegendItem
                        {
                                Setting = { SeriesName = seriesName, StrokeThickness = 3 }
                        };

                        // Cases that leave a property unset keep the ChartLegendItem default. For
                        // example, the STD upper bands set no SeriesType and HealthThreshold sets
                        // no Title.
                        switch (seriesName)
                        {
                                // Area series set both a line color for the outline and a separate
                                // area color for the fill.
                                case SeriesNames.HeatTrend:
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendHeatTrend");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#2978A0";
                                        legendItem.Setting.SeriesLineColor = "#2978A0";
                                        legendItem.Setting.SeriesAreaColor = "#331999D6";
                                        legendItem.Setting.SeriesType = SeriesTypes.Area;
                                        break;

                                case SeriesNames.ActivityTrend:
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendActivityTrend");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#DF9226";
                                        legendItem.Setting.SeriesType = SeriesTypes.Area;
                                        legendItem.Setting.SeriesAreaColor = "#33FFCC08";
                                        legendItem.Setting.SeriesLineColor = "#DF9226";
                                        break;

                                case SeriesNames.DailyRumination:
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendDailyRum");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#B14C9B";
                                        legendItem.Setting.SeriesType = SeriesTypes.Area;
                                        legendItem.Setting.SeriesAreaColor = "#33B14C9B";
                                        legendItem.Setting.SeriesLineColor = "#B14C9B";
                                        break;

                                // Line series set only a line color; no area fill is configured.
                                case SeriesNames.DailyEating:
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendDailyEating");
                                        legendItem.IconName = "graph_series_line";
                                        legendItem.Color = "#56BFB4";
                                        legendItem.Setting.SeriesType = SeriesTypes.Line;
                                        legendItem.Setting.SeriesLineColor = "#56BFB4";
                                        break;

                                // Bar series store their color in SeriesLineColor and set no area
                                // color.
                                case SeriesNames.RawRumination:
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendDailyHourly");
                                        legendItem.IconName = "graph_series_bars";
                                        legendItem.Color = "#B14C9B";
                                        legendItem.Setting.SeriesType = SeriesTypes.Bar;
                                        legendItem.Setting.SeriesLineColor = "#CCB14C9B";
                                        break;

                                case SeriesNames.RawEating:
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendRawEating");
                                        legendItem.IconName = "graph_series_bars";
                                        legendItem.Color = "#56BFB4";
                                        legendItem.Setting.SeriesType = SeriesTypes.Bar;
                                        legendItem.Setting.SeriesLineColor = "#CC56BFB4";
                                        break;
                                case SeriesNames.RawSuckling:
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendRawSuckling");
                                        legendItem.IconName = "graph_series_bars";
                                        legendItem.Color = "#6e6e9f";
                                        legendItem.Setting.SeriesType = SeriesTypes.Bar;
                                        legendItem.Setting.SeriesLineColor = "#6e6e9f";
                                        break;

                                case SeriesNames.CurrentActivity:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendRoutineActivity");
                                        legendItem.IconName = "graph_series_line";
                                        legendItem.Color = "#56BFB4";
                                        legendItem.Setting.SeriesType = SeriesTypes.Line;
                                        legendItem.Setting.SeriesLineColor = "#56BFB4";
                                        break;

                                // Has no IconName, and its stroke is thinned to 1. The item shares
                                // its title key with AverageRumination.
                                case SeriesNames.AverageActivity:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendAverageRumination");
                                        legendItem.Color = "#59595C";
                                        legendItem.Setting.SeriesType = SeriesTypes.Line;
                                        legendItem.Setting.SeriesLineColor = "#9FA1A1";
                                        legendItem.Setting.StrokeThickness = 1;
                                        break;

                                // Sets only title, icon and color, so Setting keeps its default
                                // series type and colors.
                                case SeriesNames.STDActivityUpper:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendSTDRumination");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#9FA1A1";
                                        break;

                                case SeriesNames.CurrentRumination:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendCurrentRumination");
                                        legendItem.IconName = "graph_series_line";
                                        legendItem.Color = "#AA64AA";
                                        legendItem.Setting.SeriesAreaColor = "#80D9BDD7";
                                        legendItem.Setting.SeriesType = SeriesTypes.Line;
                                        legendItem.Setting.SeriesLineColor = "#AA64AA";
                                        break;

                                // Matches AverageActivity, including the thinner stroke of 1 and
                                // the missing IconName.
                                case SeriesNames.AverageRumination:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendAverageRumination");
                                        legendItem.Color = "#59595C";
                                        legendItem.Setting.SeriesType = SeriesTypes.Line;
                                        legendItem.Setting.SeriesLineColor = "#9FA1A1";
                                        legendItem.Setting.StrokeThickness = 1;
                                        break;

                                case SeriesNames.STDRuminationUpper:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendSTDRumination");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#9FA1A1";
                                        break;

                                // Overrides the default stroke of 3 with 2. The next case uses the
                                // same colors but a stroke of 0.
                                case SeriesNames.AverageDailyRumination:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendAverageDailyRumination");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#AA64AA";
                                        legendItem.Setting.SeriesAreaColor = "#80D9BDD7";
                                        legendItem.Setting.SeriesType = SeriesTypes.Area;
                                        legendItem.Setting.SeriesLineColor = "#AA64AA";
                                        legendItem.Setting.StrokeThickness = 2;
                                        break;

                                // A StrokeThickness of 0 leaves only the filled area with no
                                // outline.
                                case SeriesNames.VariabilityOfDailyRumination:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendRuminationVariability");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#AA64AA";
                                        legendItem.Setting.SeriesAreaColor = "#80D9BDD7";
                                        legendItem.Setting.SeriesType = SeriesTypes.Area;
                                        legendItem.Setting.SeriesLineColor = "#AA64AA";
                                        legendItem.Setting.StrokeThickness = 0;
                                        break;

                                case SeriesNames.AverageDailyEating:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendAverageDailyEating");
                                        legendItem.IconName = "graph_series_line";
                                        legendItem.Color = "#56BFB4";
                                        legendItem.Setting.SeriesAreaColor = "#CCBAD7D6";
                                        legendItem.Setting.SeriesType = SeriesTypes.Line;
                                        legendItem.Setting.SeriesLineColor = "#56BFB4";
                                        break;

                                case SeriesNames.AverageDailyPanting:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendAveragePanting");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#F04C39";
                                        legendItem.Setting.SeriesAreaColor = "#80F04C39";
                                        legendItem.Setting.SeriesType = SeriesTypes.Area;
                                        legendItem.Setting.SeriesLineColor = "#F04C39";
                                        break;

                                case SeriesNames.CurrentEating:
                                        legendItem.Title = legend.GetTranslation("GroupChartView_LegendCurrentEating");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#56BFB4";
                                        legendItem.Setting.SeriesAreaColor = "#CCBAD7D6";
                                        legendItem.Setting.SeriesType = SeriesTypes.Area;
                                        legendItem.Setting.SeriesLineColor = "#56BFB4";
                                        break;

                                // Unlike AverageDailyPanting, the outline color here differs from
                                // the legend Color.
                                case SeriesNames.CurrentPanting:
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendCurrentPanting");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#F04C39";
                                        legendItem.Setting.SeriesAreaColor = "#80F04C39";
                                        legendItem.Setting.SeriesType = SeriesTypes.Area;
                                        legendItem.Setting.SeriesLineColor = "#E42420";
                                        break;

                                case SeriesNames.FinishingHealthIndex:
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendFinishingHealthIndex");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#59595C";
                                        legendItem.Setting.SeriesAreaColor = "#999FA1A1";
                                        legendItem.Setting.SeriesType = SeriesTypes.Area;
                                        legendItem.Setting.SeriesLineColor = "#999FA1A1";
                                        break;

                                case SeriesNames.YoungStockHealthIndex:
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendYoungStockHealthIndex");
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#59595C";
                                        legendItem.Setting.SeriesAreaColor = "#999FA1A1";
                                        legendItem.Setting.SeriesType = SeriesTypes.Area;
                                        legendItem.Setting.SeriesLineColor = "#999FA1A1";
                                        break;

                                // Gets no Title, so the item keeps whatever default title
                                // ChartLegendItem has.
                                case SeriesNames.HealthThreshold:
                                        legendItem.IconName = "graph_series_area";
                                        legendItem.Color = "#E42420";
                                        legendItem.Setting.SeriesType = SeriesTypes.Line;
                                        legendItem.Setting.SeriesLineColor = "#E42420";
                                        break;

                                // Uses the Events series type rather than Line, Area or Bar.
                                case SeriesNames.Events:
                                        legendItem.IconName = "events";
                                        legendItem.Color = "#FF000000";
                                        legendItem.Title = legend.GetTranslation("CowChartView_LegendEvents");
                                        legendItem.Setting.SeriesType = SeriesTypes.Events;
                                        break;

                                case SeriesNames.Pregnant:
                                        legendItem.Title = legend.GetTranslation("ExpectedCalving_Legend_Pregnant");
                                        legendItem.IconName = "effective_breeding";
                                        legendItem.Color = "#1999D6";
                                        legendItem.Setting.SeriesLineColor = "#1999D6";
                                        legendItem.Setting.SeriesType = SeriesTypes.Bar;
                                        break;

                                case SeriesNames.Bred:
                                        legendItem.Title = legend.GetTranslation("ExpectedCalving_Legend_Bred");
                                        legendItem.IconName = "breeding";
                                        legendItem.Color = "#819E3D";
                                        legendItem.Setting.SeriesLineColor = "#819E3D";
                                        legendItem.Setting.SeriesType = SeriesTypes.Bar;
                                        break;

                                // These series are known and left with only the defaults from the
                                // initializer, and they are not logged.
                                case SeriesNames.STDRuminationLower:
                                case SeriesNames.STDActivityLower:
                                case SeriesNames.X:
                                        break;

                                // Any other value is logged through the IoC-resolved log service,
                                // and the item is returned with only its defaults.
                                default:
                                        AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak($"Missing SeriesName for LegendItem : {seriesName}");
                                        break;
                        }

                        return legendItem;
                }

                /// <summary>
                /// Makes one SFDataPoint per input point, in input order. An empty list gives an
                /// empty collection. dataValues must not be null.
                /// </summary>
                public static ObservableCollection<SFDataPoint> GetSFDataPoint(List<PointModel> dataValues, SeriesNames seriesName)
                {
                        ObservableCollection<SFDataPoint> observableCollection = new ObservableCollection<SFDataPoint>();
                        // The conversion is chosen once for the whole series, so every point in
                        // the collection uses the same time shift.
                        Func<DateTime, DateTime> timeHelper = SeriesTimeHelper(seriesName);

                        foreach (var point in dataValues)
                        {
                                // A null Y becomes NaN rather than being skipped, so the point
                                // keeps its slot in time. Other values are floored: 12.7 becomes
                                // 12 and -0.5 becomes -1.
                                var dataPoint = point.Y == null
                                        ? new SFDataPoint(timeHelper(point.Date), double.NaN)
                                        : new SFDataPoint(timeHelper(point.Date), Math.Floor(point.Y.Value));
                                // The tag is what GetPointMetaData and GetAvgData later switch on.
                                dataPoint.SeriesName = seriesName;
                                observableCollection.Add(dataPoint);
                        }

                        return observableCollection;
                }


                /// <summary>
                /// Runs the synchronous build on a thread-pool thread and takes no cancellation.
                /// Exceptions surface when the task is awaited. The returned collection is built
                /// off the caller's thread.
                /// </summary>
                public static Task<ObservableCollection<SFDataPoint>> GetSFDataPointAsync(List<PointModel> dataValues, SeriesNames seriesName)
                {
                        return Task.Run(() => { return GetSFDataPoint(dataValues, seriesName); });
                }

                /// <summary>
                /// Builds two-valued points: the date comes from values1, low and high from the two
                /// lists. This fits the STD band series that GetPointMetaData prints as a range.
                /// </summary>
                public static ObservableCollection<SFDataPoint> GetSFDataPoint(List<PointModel> values1, List<PointModel> values2, SeriesNames seriesName)
                {
                        ObservableCollection<SFDataPoint> observableCollection = new ObservableCollection<SFDataPoint>();
                        Func<DateTime, DateTime> timeHelper = SeriesTimeHelper(seriesName);

                        // Only values1 sets the count. values2 needs at least as many items, and
                        // any extras in it are ignored.
                        for (int i = 0; i < values1.Count; i++)
                        {
                                // If either value at index i is null, both values become NaN, so a
                                // band is never drawn with one side missing. Otherwise each value
                                // is floored: 30.9 and 55.2 give 30 and 55.
                                var dataPoint = values1[i].Y == null || values2[i].Y == null
                                        ? new SFDataPoint(timeHelper(values1[i].Date), double.NaN, double.NaN)
                                        : new SFDataPoint(timeHelper(values1[i].Date), Math.Floor(values1[i].Y.Value), Math.Floor(values2[i].Y.Value));
                                dataPoint.SeriesName = seriesName;
                                observableCollection.Add(dataPoint);
                        }

                        return observableCollection;
                }

                /// <summary>
                /// Thread-pool wrapper for the two-list overload, with the same threading and
                /// exception behavior as the single-list one.
                /// </summary>
                public static Task<ObservableCollection<SFDataPoint>> GetSFDataPointAsync(List<PointModel> values1, List<PointModel> values2, SeriesNames seriesName)
                {
                        return Task.Run(() => { return GetSFDataPoint(values1, values2, seriesName); });
                }

                /// <summary>
                /// Builds the text "current (label average)" for tooltips on the average series.
                /// data is the average point's own value.
                /// </summary>
                private static string GetAvgData(IEnumerable<SFDataPoint> dataPoints, double? data)
                {
                        // The same label key is used whether the point is an activity or a
                        // rumination average.
                        var translation = TextSourceValueConverter.Instance.GetTranslation("GroupChartView_LegendAverageRumination");

                        // The average part stays empty when data is null. Otherwise it is the
                        // value's default string form.
                        var AvgString = "";
                        if (data != null)
                        {
                                AvgString += data.Value;
                        }

                        // Only the first CurrentActivity or CurrentRumination point in dataPoints
                        // is used; the loop returns as soon as it finds one.
                        foreach (var dataPoint in dataPoints)
                        {
                                if (dataPoint.SeriesName == SeriesNames.CurrentActivity || dataPoint.SeriesName == SeriesNames.CurrentRumination)
                                {
                                        // A NaN current value shows as an empty string, giving
                                        // e.g. " (label 38)"; a value of 45 gives "45 (label 38)".
                                        var current = !Double.IsNaN(dataPoint.Data) ? dataPoint.Data.ToString() : "";
                                        return $"{current} ({translation} {AvgString})";
                                }
                        }

                        // Reached when no current series point is present, e.g. "n/a (label 38)".
                        return $"n/a ({translation} {AvgString})";
                }

                /// <summary>
                /// Returns the display text, date, series to report and whether the value lies
                /// below the health threshold. dataPoints is the set of points shown alongside the
                /// tapped one.
                /// </summary>
                public static (string statusOrValue, DateTime date, SeriesNames seriesName, bool negativeThreshold) GetPointMetaData(SFDataPoint point,
                        IEnumerable<SFDataPoint> dataPoints)
                {
                        // A null point gives the default tuple: null text, DateTime.MinValue, the
                        // enum's zero value and false.
                        if (point == null)
                        {
                                return default(ValueTuple<string, DateTime, SeriesNames, bool>);
                        }

                        var statusOrValue = "";
                        var seriesName = point.SeriesName;
                        var negativeThreshold = false;
                        // seriesName starts as the point's own series, and only the average cases
                        // below replace it.
                        switch (seriesName)
                        {
                                // Band points print as "low - high", e.g. "30 - 55", from the
                                // values set by the two-list GetSFDataPoint.
                                case SeriesNames.STDActivityUpper:
                                case SeriesNames.STDRuminationUpper:
                                        statusOrValue = $"{point.Low} - {point.High}";
                                        break;
                                // An average point is reported as the matching current series,
                                // with the text built from both values.
                                case SeriesNames.AverageActivity:
                                        statusOrValue = GetAvgData(dataPoints, point.Data);
                                        seriesName = SeriesNames.CurrentActivity;
                                        break;
                                case SeriesNames.AverageRumination:
                                        statusOrValue = GetAvgData(dataPoints, point.Data);
                                        seriesName = SeriesNames.CurrentRumination;
                                        break;
                                // Health indexes read Low rather than Data. Low is truncated to
                                // int, so a Low of 1001 or anything that truncates to it leaves
                                // the text empty and the flag false.
                                case SeriesNames.YoungStockHealthIndex:
                                case SeriesNames.FinishingHealthIndex:
                                        if ((int)point.Low != 1001)
                                        {
                                                // The shown value is Low divided by 10: a Low of 730
                                                // shows as 73.
                                                var value = point.Low / 10;
                                                statusOrValue = value.ToString();
                                                // Only the first HealthThreshold point in dataPoints
                                                // is used. If there is none, negativeThreshold stays
                                                // false.
                                                var threshold = dataPoints.FirstOrDefault(s => s.SeriesName == SeriesNames.HealthThreshold);
                                                // The comparison uses the raw Low, not the value
                                                // divided by 10, against the threshold point's Data.
                                                if (threshold != null && threshold.Data != Double.NaN)
                                                {
                                                        negativeThreshold = point.Low < threshold.Data;
                                                }
                                        }

                                        break;
                                // All other series show Data as text, or an empty string when it
                                // is NaN.
                                default:
                                        statusOrValue = !Double.IsNaN(point.Data) ? point.Data.ToString() : "";
                                        break;
                        }

                        return (statusOrValue, point.Date, seriesName, negativeThreshold);
                }

                /// <summary>
                /// Chooses how point times are shifted before plotting. Per DateTime rules,
                /// ToLocalTime treats an Unspecified kind as UTC and ToUniversalTime treats it as
                /// local.
                /// </summary>
                public static Func<DateTime, DateTime> SeriesTimeHelper(SeriesNames seriesNames)
                {
                        switch (seriesNames)
                        {
                                // The when-clause picks out the listed raw, current and average
                                // series; the pattern variable itself is not used.
                                case var expression when (seriesNames == SeriesNames.RawEating || seriesNames == SeriesNames.RawRumination
                                                || seriesNames == SeriesNames.CurrentActivity
                                                || seriesNames == SeriesNames.CurrentRumination
                                                || seriesNames == SeriesNames.AverageActivity
                                                || seriesNames == SeriesNames.AverageRumination
                                                || seriesNames == SeriesNames.RawSuckling):
                                        return (time) => time.ToLocalTime();
                                // Every series not listed above, including the daily and health
                                // series, is shifted to UTC.
                                default:
                                        return (time) => time.ToUniversalTime();
                        }
                }

                /// <summary>
                /// Needs a model with the given SeriesName in the list. Find returns null when
                /// there is none, and reading Values would then throw.
                /// </summary>
                public static double? FindSeriesMaxValue(List<StandardGraphModel> pointModel, SeriesNames name)
                {
                        // The search starts at -1, so a series whose values are all null, or all
                        // at or below -1, returns -1.
                        double? maxValue = -1;

                        pointModel.Find(k => k.SeriesName == name)
                                .Values.ForEach(v =>
                                {
                                        // A null Y fails the lifted comparison and is skipped. For
                                        // values 4, null and 9 the result is 9. Ties keep the
                                        // earlier value.
                                        maxValue = v.Y > maxValue & v.Y != null ? v.Y : maxValue;
                                });

                        return maxValue;
                }
        }
}
