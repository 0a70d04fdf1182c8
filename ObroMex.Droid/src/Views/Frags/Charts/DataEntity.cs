/*
 * Holds one chart data point as a Java object: a calendar date, an optional value and its series.
 */
using System;
using Java.Util;
using ObroMex.Core.Models.Chart.Enums;

namespace ObroMex.Droid.Views.Frags.Charts
{
    public class DataEntity : Java.Lang.Object
    {
        public Calendar Date { get; set; }
        public double? Value { get; set; }
        public SeriesNames SeriesName { get; set; }
    }
}
