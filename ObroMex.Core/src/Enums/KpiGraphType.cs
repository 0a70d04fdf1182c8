/*
 * KPI graph styles; Null is the DefaultValue for unknown names.
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(KpiGraphType.Null)]
    public enum KpiGraphType
    {
        Null,      // DefaultValue
        Gradient,
        Bar,
        EnhancedBar
    }
}
