/*
 * Badge kinds, with None declared as the DefaultValue fallback.
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(BadgeType.None)]
    public enum BadgeType
    {
        None,   // DefaultValue
        DNB,
        Male,
        Bull
    }
}
