/*
 * KPI identifiers, with None at 0 ahead of named KPIs.
 */
namespace ObroMex.Core.Enums
{
    public enum KpiName
    {
        None,
        DaysOpen,
        HDR,
        HealthRate,
        GroupConsistency,
        AnimalDailyConsistency,
        ConceptionRate
    }
}
