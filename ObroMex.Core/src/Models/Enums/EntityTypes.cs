/*
 * DefaultValue names None (8), yet default(EntityTypes) is Cow, the zero member, because the
 * attribute is only metadata.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(None)]
    public enum EntityTypes
    {
        Cow,
        Male,
        YoungStock,
        Group,
        Tag,
        Collector,
        General,
        Branch,
        None
    }
}
