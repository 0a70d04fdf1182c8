/*
 * Lists the groups and the two kinds of tags available for animals, and CowsMetadata adds a sire
 * list; all members are public fields, not properties.
 */
using System.Collections.Generic;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Group;

namespace ObroMex.Core.Models.Cows
{
    public class AnimalsMetadata
    {
        public List<LightGroupModel> GroupList;
        public List<TagModel> RfidTagList;
        public List<TagModel> RenrevelTagList;
    }

    public class CowsMetadata : AnimalsMetadata
    {
        public List<SireModel> SireList;
    }
}
