/*
 * Describes one report column read from JSON: key, title, value type, width, display type,
 * optional bold and mobile meta type, and filter and sorting settings. Type and MobileMetaType
 * decide how ReportCellDataContext formats each cell. The enum fields go through
 * StringEnumNotExistConverter.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Reports.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Reports
{
    public class ReportColumnModel
    {
        public string Key { get; set; }

        public string Name { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ReportColumnType Type { get; set; }

        public int Width { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ReportType DisplayType { get; set; }

        public bool? IsBold { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public MobileColumnMetaType? MobileMetaType { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public FilterType FilterType { get; set; }

        public SortingModel Sorting { get; set; }

        public bool IsSortingEnable { get; set; }

        public bool IsFilterEnable { get; set; }
    }

}
