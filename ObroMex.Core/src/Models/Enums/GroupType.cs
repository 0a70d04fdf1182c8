/*
 * Group kinds: Default (0, also the declared DefaultValue), Culled (1) and User (2).
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(Default)]
    public enum GroupType
    {
        Default,
        Culled,
        User
    }
}
