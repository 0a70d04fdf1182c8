/*
 * Direction of change for a value; Increase is the zero default.
 */
namespace ObroMex.Core.Models.Reports.Enums
{
    public enum Trend
    {
        Increase,
        Decrease,
        StayTheSame
    }
}
