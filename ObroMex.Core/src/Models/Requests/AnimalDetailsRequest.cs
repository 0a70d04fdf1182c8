/*
 * Wraps animal details serialized under "details". The constructor starts the list empty, so it is
 * not null unless reassigned.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Requests
{
    public class AnimalDetailsRequest
    {
        public AnimalDetailsRequest()
        {
            Details = new List<Details.AnimalDetailModel>();
        }

        [JsonProperty(PropertyName = "details")]
        public IEnumerable<Details.AnimalDetailModel> Details { get; set; }
    }
}
