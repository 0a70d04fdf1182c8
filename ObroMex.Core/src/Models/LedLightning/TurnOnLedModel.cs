/*
 * Describes turning LEDs on: a report id, a blink rate, a duration and the animal ids, serialized
 * under camelCase JSON names. The animal ids are strings here, unlike the integer ids in
 * TurnOffLedModel.
 */
using System.Collections.Generic;

using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.LedLightning
{
    public class TurnOnLedModel
    {
        [JsonProperty(PropertyName = "reportId")]
        public int ReportId { get; set; }
        
        [JsonProperty(PropertyName = "blinkRate")]
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public BlinkType BlinkRate { get; set; }
        
        [JsonProperty(PropertyName = "duration")]
        public int Duration { get; set; }
        
        [JsonProperty(PropertyName = "animalIds")]
        public List<string> AnimalIdsList { get; set; }
        
        
    }
}
