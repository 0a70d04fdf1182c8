/*
 * Application plans with explicit values 0 to 6; None is zero and the declared default.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.System.BizModel
{
    [DefaultValue(ApplicationPlan.None)]
    public enum ApplicationPlan
    {
        None = 0,
        Starter = 1,
        Advanced = 2,
        Premium = 3,
        YoungStock = 4,
        Finishing = 5,
        FinishingNone = 6
    }
}
