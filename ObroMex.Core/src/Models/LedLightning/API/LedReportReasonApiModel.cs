/*
 * Identifies a report by id, name and category. LedReportReason shows the quick filter's name
 * instead of ReportName when that filter is on.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Reports.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.LedLightning.API
{
    public class LedReportReasonApiModel
    {
        public int ReportId { get; set; }
        public string ReportName { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ReportCategory ReportCategory { get; set; }
        public QuickFilterApiModel QuickFilter { get; set; }
    }
}
