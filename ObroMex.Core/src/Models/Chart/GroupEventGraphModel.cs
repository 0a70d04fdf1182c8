/*
 * Event point on a group chart as read from JSON. Unlike the cow event point, its X is read
 * through UTCDateTimeConverter instead of the epoch converter.
 */
using System;
using Newtonsoft.Json;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Models.Chart
{
    public class GroupEventGraphModel : EventGraphModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public GroupRoutineEventType Name { get; set; }
        [JsonConverter(typeof(UTCDateTimeConverter))]
        public DateTime X { get; set; }
    }
}
