/*
 * Report sizes; the DefaultValue is Long (1), not None (3).
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(ReportType.Long)]
    public enum ReportType
    {
        Full,
        Long,
        Short,
        None
    }
}
