/*
 * Whether a KPI value is a plain number or percentage.
 */
namespace ObroMex.Core.Enums
{
    public enum KpiValueType
    {
        Number,
        Percentage
    }
}
