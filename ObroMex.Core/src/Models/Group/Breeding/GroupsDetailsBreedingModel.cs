/*
 * Breeding group metadata that adds a default health threshold and a list of nullable branch
 * values.
 */
using System.Collections.Generic;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Group.Breeding
{
    public class GroupsDetailsBreedingModel : BaseGroupsDetailsModel
    {
        public int HealthIndexDefaultThreshold { get; set; }

        /// <summary>
        /// Each list item is read through the custom converter, which is why the element type is
        /// nullable.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumNotExistConverter))]
        public List<Branch?> Branches { get; set; }
    }
}
