/*
 * Repeat durations whose value equals the day count, from TwoDays = 2 up to FourteenDays = 14;
 * Null is 0 and the DefaultValue.
 */
using System.ComponentModel;

namespace ObroMex.Core.Enums
{
    [DefaultValue(RepeatsForOption.Null)]
    public enum RepeatsForOption
    {
        Null,   //DefaultValue
        TwoDays = 2,
        ThreeDays,
        FourDays,
        FiveDays,
        SixDays,
        SevenDays,
        EightDays,
        NineDays,
        TenDays,
        ElevenDays,
        TwelveDays,
        ThirteenDays,
        FourteenDays
    }
}
