/*
 * Metadata for tag replacement: the animal's tag and a list of unassigned tags.
 */
using System.Collections.Generic;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class TagReplacementEventMetadataModel : BaseMetadataModel
    {
        public TagModel AnimalTag { get; set; }
        
        public List<TagModel> UnassignedTags { get; set; }
    }
}
