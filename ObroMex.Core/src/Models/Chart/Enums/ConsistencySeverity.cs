/*
 * Three chart severity levels with implicit values: Normal 0, Intermediate 1 and High 2.
 */
namespace ObroMex.Core.Models.Chart.Enums
{
    public enum ConsistencySeverity
    {
        Normal,
        Intermediate,
        High
    }
}
