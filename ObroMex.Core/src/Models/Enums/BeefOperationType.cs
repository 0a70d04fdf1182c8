/*
 * Beef operation kinds, where BeefBreeding is both the zero value and the declared DefaultValue.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(BeefBreeding)]
    public enum BeefOperationType
    {
        BeefBreeding,
        BeefFinishing
    }
}
