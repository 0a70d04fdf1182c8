using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    /// <summary>
    /// Repeat intervals whose value equals the weeks, 1 to 4; Null, the DefaultValue, is 0.
    /// </summary>
    [DefaultValue(RepeatsEveryOption.Null)]
    public enum RepeatsEveryOption
    {
        Null,   //DefaultValue
        OneWeek,
        TwoWeeks,
        ThreeWeeks,
        FourWeeks
    }
}
