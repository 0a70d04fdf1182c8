/*
 * Model that a JSON event payload is read into through Newtonsoft.Json; the event type passes
 * through StringEnumNotExistConverter, and the other plain fields bind by name.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Events
{
    using Helpers;
    using global::System;

    /// <summary>
    /// Common fields of every animal event; the dates are read from epoch values by
    /// EpochDateTimeConverter.
    /// </summary>
    public class BaseEventModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public EventType Type { get; set; }
        public int AnimalId { get; set; }
        public string AnimalName { get; set; }
        public int EventId { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime StartDateTime { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime ReportingDateTime { get; set; }
        public int LactationNumber { get; set; }
        public int DaysInLactation { get; set; }
        /// <summary>
        /// Nullable, so a missing or null age stays null instead of reading as zero.
        /// </summary>
        public int? AgeInDays { get; set; }

        /// <summary>
        /// Both flags read false when absent from the JSON.
        /// </summary>
        public bool Deletable { get; set; }
        public bool Editable { get; set; }
    }
}
