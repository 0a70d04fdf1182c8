/*
 * Holds a scheduler view: the scheduled days, the shifts, a start date, a current date and a
 * relative week number.
 */
using ObroMex.Core.Helpers;
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class SchedulerModel
    {
        #region Properties

        /// <summary>
        /// ItemConverterType applies EpochDateTimeConverter to each element of the list. The two
        /// single dates below use the same converter.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(ItemConverterType = typeof(EpochDateTimeConverter))]
        public List<DateTime> ScheduledDays { get; set; }

        public List<SortingShiftModel> Shifts { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime StartDate { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime CurrentDate { get; set; }
        public int RelativeWeek { get; set; }

        #endregion
    }
}
