/*
 * Report filter kinds; DefaultValue marks None, which is also the zero value.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Reports.Enums
{
    [DefaultValue(FilterType.None)]
    public enum FilterType
    {
        None,
        CheckList,
        Search,
        Numeric,
        DateTime,
        Date,
        Boolean
    }
}
