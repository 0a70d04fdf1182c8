/*
 * Holds the metadata of a report run: identity and name, a filter flag, export actions, timing,
 * and row counts before and after filtering. It also holds unsigned, undefined and sorted animal
 * counts with per-pen breakdowns, and the filter values. Filter, Navigation and SpecialAction are
 * public fields rather than properties, and Newtonsoft maps public fields too.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models.SortingGate;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Reports
{
    public class RunReportMetaDataFilterModel
    {
        public string FilterColumnName { get; set; }
        public string FilterLocalization { get; set; }
        public bool FilterValue { get; set; }
    }


    public class RunReportMetaDataModel
    {
        public int ReportId { get; set; }
        public int ReportUid { get; set; }

        /// <summary>
        /// The JSON name "reportKeyType" differs from the C# name. Renaming the property keeps the
        /// mapping, but editing the attribute changes which JSON key is read.
        /// </summary>
        [JsonProperty(PropertyName = "reportKeyType")]
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ReportKeyType ReportType { get; set; }
        public string ReportName { get; set; }
        public RunReportMetaDataFilterModel Filter;

        public List<ReportAction> ReportActions { get; set; }
        public long LastUpdated { get; set; }
        /// <summary>
        /// Nullable, so an absent report time stays null instead of becoming 0.
        /// </summary>
        public long? ReportTime { get; set; }
        public long RunningTime { get; set; }
        public int RowCount { get; set; }
        public int RowTotal { get; set; }
        public int RowTotalAfterFilter { get; set; }
        public int UnsignedAnimalsCount { get; set; }
        public int UndefinedAnimalsCount { get; set; }
        public bool IsAllowOverrideSorting { get; set; }
        public List<SortingPenCowsModel> UnsignedAnimalsCountPerPen { get; set; }
        public List<SortingPenCowsModel> UndefinedAnimalsCountPerPen { get; set; }
        public int SortedAnimalsCount { get; set; }
        public List<RunReportFilterValuesModel> FilterValues { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public Navigation? Navigation;

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ReportSpecialAction SpecialAction;
    }

    public class ReportAction
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ReportExportActionEnum Type { get; set; }
    }
}
