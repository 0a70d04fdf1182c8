/*
 * Holds a sorting report run: shared metadata plus rows whose calculation values are typed
 * properties rather than a generic map.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.SortingGate;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObroMex.Core.Models.Reports
{
    public class SortingReportResponseModel
    {

        public RunReportMetaDataModel Meta { get; set; }
        public List<SortingReportRowModel> Rows { get; set; }
    }

    public class SortingReportRowModel
    {
        public int RowNumber { get; set; }
        public string AnimalIDCalculation { get; set; }
        public string GroupByShiftCalculation { get; set; }
        public string CowDatabaseIDCalculation { get; set; }
        public string SortingPenCalculation { get; set; }
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public AnimalSortedStatus SortedCalculation { get; set; }
        public string SortingTimeCalculation { get; set; }
        public string DIMAgeCalculation { get; set; }
        public string LactationStatusCalculation { get; set; }
        public SortingReasonModel SortingReasonCalculation { get; set; }
        public string SortingCommentCalculation { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays null and is distinct from false.
        /// </summary>
        public bool? SortedBeforeCalculation { get; set; }
        /// <summary>
        /// The task name can be a localization key or literal text, as its IsLocalization flag
        /// says.
        /// </summary>
        public DynamicLocalizationModel SortingTaskNameCalculation { get; set; }
    }
}
