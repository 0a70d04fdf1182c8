/*
 * One group routine note, exchanged in JSON under camelCase keys: an optional id, a name, a
 * UTC-converted start time, group models and bare group ids.
 */
using System;
using System.Collections.Generic;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Group;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Notes
{
    public class GroupRoutineNoteModel
    {
        /// <summary>
        /// Groups starts as an empty list, while GroupIds starts as null.
        /// </summary>
        public GroupRoutineNoteModel()
        {
            Groups = new List<LightGroupModel>();
        }
        
        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "startDateTime")]
        [JsonConverter(typeof(UTCDateTimeConverter))]
        public DateTime StartDateTime { get; set; }

        [JsonProperty(PropertyName = "groups")]
        public List<LightGroupModel> Groups { get; set; }

        [JsonProperty(PropertyName = "groupIds")]
        public List<int> GroupIds { get; set; }
    }
}
