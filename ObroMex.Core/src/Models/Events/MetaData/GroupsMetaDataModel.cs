/*
 * One group as listed in event metadata: Id, Number, Name, Branch, GroupType and whether it is the
 * default choice.
 */
using ObroMex.Core.Models.Enums;

namespace ObroMex.Core.Models.Events.MetaData
{
    public class GroupsMetaDataModel
    {
        public int Id { get; set; }

        public int Number { get; set; }

        public string Name { get; set; }

        public string Branch { get; set; }

        public GroupType GroupType { get; set; }

        public bool IsDefault { get; set; }
    }
}
