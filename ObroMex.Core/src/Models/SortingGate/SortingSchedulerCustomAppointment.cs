/*
 * Holds one scheduler appointment for a shift: start and end times, the shift's id, name and date,
 * a start-time string, the tasks in that shift, and the shift's full start and end date-times.
 */
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingSchedulerCustomAppointment
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int ShiftId { get; set; }
        public string ShiftName { get; set; }
        public DateTime ShiftDate { get; set; }
        public string ShiftStartTime { get; set; }
        public List<SchedulerTaskModel> SortingTasks { get; set; }
        public DateTime ShiftStartDateTime { get; set; }
        public DateTime ShiftEndDateTime { get; set; }
    }
}
