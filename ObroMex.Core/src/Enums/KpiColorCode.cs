/*
 * KPI color codes Positive, Intermediate and Negative, valued 0 to 2.
 */
namespace ObroMex.Core.Enums
{
    public enum KpiColorCode
    {
        Positive,
        Intermediate,
        Negative
    }
}
