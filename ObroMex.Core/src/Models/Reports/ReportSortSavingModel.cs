/*
 * Carries a report's id, uid and new sort key, plus an optional past report time that stays null
 * when absent.
 */
using ObroMex.Core.Models.Reports.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Reports
{
    public class ReportSortSavingModel
    {
        public int ReportId { get; set; }

        public long ReportUid { get; set; }

        public string NewSortBy { get; set; }

        public long? PastReportTime { get; set; }
    }
}
