/*
 * Data and display types for report columns; String, the zero value, is the declared default, so
 * an unset column type reads as String.
 */
using System.ComponentModel;

namespace ObroMex.Core.Models.Reports.Enums
{
    [DefaultValue(ReportColumnType.String)]
    public enum ReportColumnType
    {
        String,
        Integer,
        Long,
        Double,
        Boolean,
        DateTime,
        Date,
        Duration,
        Time,
        Localization,
        HiddenRef,
        BreedingWindow,
        AnimalsToInspectReasons,
        Action,
        Hidden,
        DynamicLocalization,
        Decimal,
        TimeSpan,
        Int,
        DateTimeAndHour,
        HourFormat,
        Percentage
    }
}
