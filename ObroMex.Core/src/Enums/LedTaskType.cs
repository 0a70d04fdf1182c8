/*
 * LED task sources; ByReport, value 0, is the DefaultValue.
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(LedTaskType.ByReport)]
    public enum LedTaskType
    {
        ByReport,
        ByAnimals
    }
}
