/*
 * Carries details for one task: an animal count, the report kind read through
 * StringEnumNotExistConverter, and flags that stay false when the JSON omits them.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.SortingGate
{
    public class SchedulerTaskMetadataModel
    {
        #region Properties
        public int NumberOfAnimals { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public SortingReportType ReportName { get; set; }
        public bool QuickSort { get; set; }
        public bool CowsForAI { get; set; }
        public bool MarkedHealthIssue { get; set; }
        public bool UnassignedTags { get; set; }
        #endregion

    }
}
