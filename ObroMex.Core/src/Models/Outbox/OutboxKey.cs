/*
 * Enumerates outbox keys covering search, alerts, report browsing, several graph setups, shifts,
 * login, tags and KPI updates.
 */
namespace ObroMex.Core.Models.Outbox
{
    public enum OutboxKey
    {
        Search,
        EntityAlerts,
        SystemAlerts,
        ReportsBrowse,
        TagMaintenanceCallsDashboard,
        ReproductionGraphSetup,
        HealthGraphSetup,
        HeatStressGraphSetup,
        DailyHeatStressGraphSetup,
        FinishingHealthGraphSetup,
        DailyBranchHeatStressGraphSetup,
        FinishingDailyHeatStressGraphSetup,
        SireList,
        ShiftUpdated,
        PremiumTrialStarts,
        Login,
        RfIdTags,
        LedOperationActiviation,
        DashboardKpiRecalculated,
        /// <summary>
        /// The trailing comma after the last member is legal in C# and adds no member.
        /// </summary>
        FavoriteKpiUpdated,
    }
}
