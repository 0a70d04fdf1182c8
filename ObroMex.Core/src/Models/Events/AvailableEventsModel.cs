/*
 * One entry of an available-events list: an EventType and EventsCategories value read through
 * StringEnumNotExistConverter, optional MinDate and MaxDate read through EpochDateTimeConverter,
 * and IsEnabled and IsVisible flags.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;
using System;

namespace ObroMex.Core.Models.Events
{
    public class AvailableEventsModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public EventType Type { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public EventsCategories Category { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? MinDate { get; set; }

        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime? MaxDate { get; set; }

        public bool IsEnabled { get; set; }
        public bool IsVisible { get; set; }
    }
}
