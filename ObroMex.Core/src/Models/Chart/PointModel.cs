/*
 * One chart value: a nullable Y and an X in epoch seconds, with Date converted from X on first
 * read.
 */
using ObroMex.Core.Helpers;
using System;

namespace ObroMex.Core.Models.Chart
{
    public class PointModel
    {
        private DateTime? _date;
        public double? Y { get; set; }

        public long X { get; set; }

        /// <summary>
        /// Cached after the first read, so changing X later does not change Date.
        /// </summary>
        public DateTime Date
        {
            get
            {
                if (_date == null)
                {
                    _date = EpochDateTimeConverter.DateTimeFromSeconds(X);
                }
                
                return _date.Value;
            }
        }
    }
}
