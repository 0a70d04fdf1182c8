/*
 * Filter comparison kinds with explicitly pinned values from None (0) to NotBetween (6), so their
 * numbers stay fixed if members move.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(None)]
    public enum FilterCondition
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        GreaterThan = 3,
        LessThan = 4,
        Between = 5,
        NotBetween = 6
    }
}
