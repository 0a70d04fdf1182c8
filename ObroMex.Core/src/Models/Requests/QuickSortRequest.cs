/*
 * Carries one animal id, fixed at construction and serialized under the lowercase name "animalid".
 */
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Requests
{
    public class QuickSortRequest
    {
        public QuickSortRequest(string animalId)
        {
            AnimalId = animalId;
        }

        [JsonProperty(PropertyName = "animalid")]
        public string AnimalId { get;}
    }
}
