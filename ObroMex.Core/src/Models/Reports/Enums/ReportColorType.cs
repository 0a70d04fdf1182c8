/*
 * Color levels a report value can take; Null is the zero value and the declared DefaultValue.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Reports.Enums
{
    [DefaultValue(ReportColorType.Null)]
    public enum ReportColorType
    {
        Null,
        High,
        Medium,
        Low,
        Disabled,
        PregnancyProbabilityMedium,
        PregnancyProbabilityHigh
    }
}
