/*
 * Business model states; Undefined is the zero value and the declared default.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.System.BizModel
{
    [DefaultValue(BizModelState.Undefined)]
    public enum BizModelState
    {
        Undefined,
        Legacy,
        Go,
        Up
    }
}
