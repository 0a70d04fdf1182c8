/*
 * Farm modes numbered implicitly from Dairy (0), which is also the declared DefaultValue, to
 * SolutionAdvice (5).
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Enums
{
    [DefaultValue(Dairy)]
    public enum FarmMode
    {
        Dairy,
        Beef,
        Farm,
        Lab,
        RFidAndRENREVEL,
        SolutionAdvice
    }
}
