/*
 * Records one shift with its id, name, config id, a current flag and optional start and end times.
 */
using ObroMex.Core.Converters;
using System;

namespace ObroMex.Core.Models.SortingGate
{
    public class ShiftHistoryModel
    {
        #region public Properties
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Both times are nullable and are read through ServerLocalDateTimeConverter. Either one
        /// stays null when the JSON omits it.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(ServerLocalDateTimeConverter))]
        public DateTime? StartDateTime { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(ServerLocalDateTimeConverter))]
        public DateTime? EndDateTime { get; set; }

        public bool IsCurrent { get; set; }
        public int ShiftConfigId { get; set; } 
        #endregion
    }
}
