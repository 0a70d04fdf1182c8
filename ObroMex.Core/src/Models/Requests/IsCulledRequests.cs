/*
 * Carries a cow id and a new state flag, serialized as "cowId" and "newState". The empty
 * constructor allows filling the object through setters.
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Requests
{
   public class IsCulledRequests
    {
        public IsCulledRequests()
        {
        }
        public IsCulledRequests (int cowId, bool newState)
        {
            CowId = cowId;
            NewState = newState;
        }

        [JsonProperty(PropertyName = "cowId")]
        public int CowId { get; set; }

        [JsonProperty(PropertyName = "newState")]
        public bool NewState { get; set; }
    }
}
