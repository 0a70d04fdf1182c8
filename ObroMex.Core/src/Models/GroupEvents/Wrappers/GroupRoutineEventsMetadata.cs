/*
 * Lists the routine event types and groups available to choose from. Each entry of EventTypes is
 * converted one by one through StringEnumNotExistConverter.
 */
using System.Collections.Generic;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Group;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.GroupEvents.Wrappers
{
    public class GroupRoutineEventsMetadata
    {
        [JsonProperty(ItemConverterType =
                     typeof(StringEnumNotExistConverter))]
        public List<GroupRoutineEventType> EventTypes { get; set; }

        public List<LightGroupModel> Groups { get; set; }

    }
}
