/*
 * Chart data point holding either a single value or a high/low range at a date.
 */
using ObroMex.Core.Models.Chart.Enums;
using System;
using static System.Math;

namespace ObroMex.Core.Models.Chart
{
    public class SFDataPoint
    {
        public SFDataPoint(DateTime xVal, double yVal)
        {
            Date = xVal;
            Data = yVal;
        }

        /// <summary>
        /// In the range form Data mirrors High, so (d, 30, 10) gives Data 30, High 30 and Low 10.
        /// The single-value form leaves High and Low at 0.
        /// </summary>
        public SFDataPoint(DateTime xVal, double high, double low)
        {
            Date = xVal;
            Data = High = high;
            Low = low;
        }

        public double Data { get; set; }

        public double High { get; set; }

        public double Low { get; set; }

        public DateTime Date { get; set; }

        public SeriesNames SeriesName { get; set; }
    }
}
