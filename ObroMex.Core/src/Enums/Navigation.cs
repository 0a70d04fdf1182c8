/*
 * Navigation targets; None, value 0, is the DefaultValue that StringEnumNotExistConverter returns
 * for unmatched names.
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(Navigation.None)]
    public enum Navigation
    {
        None,   // DefaultValue
        CowCardHealthGraph,
        CowCardHeatGraph,
        CowCardEvents,
        SpecialField,
        GroupRoutineRuminationGraph,
        GroupRoutineActivityGraph,
        Chart
    }
}
