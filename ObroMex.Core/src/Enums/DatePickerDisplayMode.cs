/*
 * Defines four display modes; Default is first, so it is zero.
 */
namespace ObroMex.Core.Enums
{
    public enum DatePickerDisplayMode
    {
        Default,
        DateOnly,
        TimeOnly,
        DateAndTime
    }
}
