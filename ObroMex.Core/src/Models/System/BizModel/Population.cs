/*
 * Population kinds; None is the zero value and the declared DefaultValue.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.System.BizModel
{
    [DefaultValue(Population.None)]
    public enum Population
    {
        None,
        YoungStock,
        Cows,
        Heifers,
        Finishing
    }
}
