/*
 * Holds an optional date range. Both ends are read from epoch form by EpochDateTimeConverter and
 * stay null when absent.
 */
using System;
using ObroMex.Core.Helpers;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Responses
{
    public class DateResult
    {
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? MaxDate { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? MinDate { get; set; }
    }
}
