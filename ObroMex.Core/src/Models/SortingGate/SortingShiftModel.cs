/*
 * Describes a shift with an id, a name, a current flag and its scheduler days. StartTime and
 * EndTime go through MillisecondsToTimeSpanConverter instead of Newtonsoft's default TimeSpan
 * handling.
 */
using ObroMex.Core.Converters;
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingShiftModel
    {
        #region Properties
        public int ShiftId { get; set; }
        public string Name { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(MillisecondsToTimeSpanConverter))]
        public TimeSpan StartTime { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(MillisecondsToTimeSpanConverter))]
        public TimeSpan EndTime { get; set; }
        public bool IsCurrent { get; set; }
        public List<SchedulerDayModel> SchedulerDays { get; set; } 
        #endregion
    }
}
