/*
 * Group routine event as read from JSON: an id, an event type read through
 * StringEnumNotExistConverter, a start time read through SecondsToTimeSpanConverter, and the full
 * models of the groups it covers.
 */
using System;
using System.Collections.Generic;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Group;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.GroupEvents
{
    public class GroupRoutineEvent
    {
         public int Id { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public GroupRoutineEventType EventType { get; set; }

        [JsonConverter(typeof(SecondsToTimeSpanConverter))]
        public TimeSpan StartTime { get; set; }

        public List<LightGroupModel> Groups { get; set; }
    }
}
