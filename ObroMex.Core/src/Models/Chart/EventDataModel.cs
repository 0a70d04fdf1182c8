/*
 * Named event with its time, read from JSON through the project's enum and epoch converters, and
 * comparable against a bare EventsName.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart.Enums;
using Newtonsoft.Json;
using System;

namespace ObroMex.Core.Models.Chart
{
    public class EventDataModel : IComparable<EventsName>
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public EventsName Name { get; set; }
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime Time { get; set; }

        /// <summary>
        /// Compares by the enum's underlying value, so a result of zero means Name equals other.
        /// </summary>
        public int CompareTo(EventsName other)
        {
            return Name.CompareTo(other);
        }
    }
}
