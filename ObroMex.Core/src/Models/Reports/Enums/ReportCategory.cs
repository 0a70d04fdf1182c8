/*
 * Report categories, with Null as both the zero value and the declared DefaultValue.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Reports.Enums
{
    [DefaultValue(ReportCategory.Null)]
    public enum ReportCategory
    {
        Null,
        Health,
        Reproduction,
        Maintenance,
        Group,
        YoungStock,
        Finishing,
        BeefOperations
    }
}
