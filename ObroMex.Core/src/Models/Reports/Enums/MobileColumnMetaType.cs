/*
 * Meta types a mobile report column can carry; ReportKey is the zero default.
 */
namespace ObroMex.Core.Models.Reports.Enums
{
    public enum MobileColumnMetaType
    {
        ReportKey,
        Badge,
        ReportMinorKey,
        LactationStatus,
        Trend,
        Percent,
        Duration,
        Image
    }
}
