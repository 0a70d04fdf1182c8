/*
 * Premium trial states; None is both the zero value and the declared default.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.System.BizModel
{
    [DefaultValue(PremiumTrialStatus.None)]
    public enum PremiumTrialStatus
    {
        None,
        AwaitingApproval,
        Active
    }
}
