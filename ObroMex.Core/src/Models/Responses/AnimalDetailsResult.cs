/*
 * Pairs an animal id with its details, which are kept as raw JSON objects.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ObroMex.Core.Models.Responses
{
    public class AnimalDetailsResult
    {

        public int AnimalId { get; set; }
        
        public IEnumerable<JObject> Details { get; set; }

    }
}
