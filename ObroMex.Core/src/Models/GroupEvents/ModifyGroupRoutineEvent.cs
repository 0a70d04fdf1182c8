/*
 * Payload for changing a group routine event. It is written with the JSON names eventType,
 * startTime and groupIds, uses the same type and time converters as GroupRoutineEvent, and refers
 * to groups by id only.
 */
using System;
using System.Collections.Generic;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.GroupEvents
{
    public class ModifyGroupRoutineEvent
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        [JsonProperty(PropertyName = "eventType")]
        public GroupRoutineEventType EventType { get; set; }

        [JsonConverter(typeof(SecondsToTimeSpanConverter))]
        [JsonProperty(PropertyName = "startTime")]
        public TimeSpan StartTime { get; set; }

        [JsonProperty(PropertyName = "groupIds")]
        public List<int> GroupIds { get; set; }


    }
}
