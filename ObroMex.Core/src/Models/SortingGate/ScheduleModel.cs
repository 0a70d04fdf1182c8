/*
 * Describes a sorting schedule as exchanged through JSON: its type, a shift or a list of shifts, a
 * week gap, weekdays, a repeat count and two flags.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class ScheduleModel
    {
        /// <summary>
        /// The lists start empty, so code that builds a schedule can add to them directly. A JSON
        /// null still replaces a list with null.
        /// </summary>
        public ScheduleModel()
        {
            ShiftIds = new List<int>();
            DaysOfWeek = new List<int>();
        }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        [JsonProperty(PropertyName = "type")]
        public ScheduleTypeModel Type { get; set; }

        public int ShiftId { get; set; }
        public List<int> ShiftIds { get; set; }
        public int WeekGap { get; set; }
        public List<int> DaysOfWeek { get; set; }
        public int RepeatDays { get; set; }
        public bool WithRepetitions { get; set; }
        public bool SelectAllShifts { get; set; }
    }
}
