/*
 * Names of chart series, ranging from trends and raw or current activity, rumination, eating and
 * panting to standard-deviation bands, health indices, events and breeding states; Null is the
 * zero member.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Chart.Enums
{
    [DefaultValue(Null)]
    public enum SeriesNames
    {
        Null = 0,

        /// <summary>
        /// X is 1, the first member after Null. All values are implicit, so position sets each
        /// number.
        /// </summary>
        X,

        HeatTrend,

        ActivityTrend,

        DailyRumination,

        DailyEating,

        RawRumination,

        RawEating,

        CurrentActivity,

        AverageActivity,

        STDActivityUpper,

        STDActivityLower,

        CurrentRumination,

        AverageRumination,

        STDRuminationUpper,

        STDRuminationLower,

        AverageDailyRumination,

        VariabilityOfDailyRumination,

        AverageDailyEating,

        AverageDailyPanting,

        CurrentEating,

        CurrentPanting,

        RawSuckling,

        YoungStockHealthIndex,

        HealthThreshold,

        FinishingHealthIndex,

        Events,

        Bred,

        Pregnant
    }
}
