/*
 * Groups a list of shift history entries under an optional date, which is read through
 * ServerLocalDateTimeConverter.
 */
using ObroMex.Core.Converters;
using System;
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class ShiftsHistoryModel
    {
        public List<ShiftHistoryModel> Shifts { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(ServerLocalDateTimeConverter))]
        public DateTime? Date { get; set; }
    }
}
