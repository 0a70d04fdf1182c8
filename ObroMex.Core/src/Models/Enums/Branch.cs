/*
 * DefaultValue names Default (4), but default(Branch) is still Milking, the zero member, because
 * the attribute is only metadata.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(Default)]
    public enum Branch
    {
        Milking,
        Dry,
        Calves,
        Heifers,
        Default,
        Culled,
        SucklingCalves,
        DefaultFinishing,
    }
}
