/*
 * Names the sorting report kinds. Null is the zero value and the declared default; the others name
 * specific reports, plus Manual.
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(SortingReportType.Null)]
    public enum SortingReportType
    {
        Null,

        AnestrusCows,

        IrregularHeats,

        Health,

        TagMaintenanceCalls,

        AnimalDistress,

        SuspectedForAbortion,

        AnimalsToInspect,

        AnimalsInHeat,

        Manual,

        PregnancyProbability,
        
        FinishingHealth
    }
}
