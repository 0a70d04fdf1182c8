using System;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Infra
{
    /// <summary>
    /// IP and LastDiscovery are local state and never go into the JSON; only farmId and renrevelDevice
    /// do.
    /// </summary>
    public class DiscoveryModel
    {
        [JsonProperty(PropertyName = "farmId")]
        public string FarmId { get; set; }

        [JsonProperty(PropertyName = "renrevelDevice")]
        public string RENREVELDevice { get; set; }

        
        [JsonIgnore]
        public string IP { get; set; }

        [JsonIgnore]
        public DateTime LastDiscovery { get; set; }

        /// <summary>
        /// True once more than one minute has passed since LastDiscovery. A never-set LastDiscovery
        /// always gives true.
        /// </summary>
        public bool UseReverseProxy()
        {
            if (DateTime.Now.Subtract(LastDiscovery).TotalMinutes > 1)
                return true;
            return false;
        }
    }
}
