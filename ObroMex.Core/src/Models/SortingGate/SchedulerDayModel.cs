/*
 * Holds one scheduler date, read through ServerLocalDateTimeConverter, together with that day's
 * sorting tasks. The task list is null when the JSON omits it.
 */
using ObroMex.Core.Converters;
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class SchedulerDayModel
    {
        #region Properties

        [Newtonsoft.Json.JsonConverter(typeof(ServerLocalDateTimeConverter))]
        public DateTime Date { get; set; }
        public List<SchedulerTaskModel> SortingTasks { get; set; }

        #endregion
    }
}
