/*
 * Kinds of entity a report key can refer to; Null is the zero default.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Reports.Enums
{
    [DefaultValue(ReportKeyType.Null)]
    public enum ReportKeyType
    {
        Null,
        Tag,
        Group,
        Animal,
        Branch,
        Cow,
        Male,
        Female
    }
}
