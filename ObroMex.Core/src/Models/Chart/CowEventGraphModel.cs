/*
 * Event point on a cow chart as read from JSON. The event name is parsed through
 * StringEnumNotExistConverter and X through EpochDateTimeConverter, alongside the inherited
 * Tooltip.
 */
using Newtonsoft.Json;
using System;
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart.Enums;

namespace ObroMex.Core.Models.Chart
{
    public class CowEventGraphModel : EventGraphModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public EventsName Name { get; set; }
        [JsonConverter(typeof(EpochDateTimeConverter))]
        public DateTime X { get; set; }
    }
}
