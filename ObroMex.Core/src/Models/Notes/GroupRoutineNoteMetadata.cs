/*
 * Metadata for a group routine note: lists of light group models and selectable names, read from
 * the "groups" and "names" JSON keys.
 */
using System.Collections.Generic;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Group;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Notes
{
    public class GroupRoutineNoteMetadata
    {
        [JsonProperty("groups")]
        public List<LightGroupModel> Groups { get; set; }
        
        [JsonProperty("names")]
        public List<SelectableItemModel> Names { get; set; }
    }
}
