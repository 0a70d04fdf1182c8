/*
 * Marks one report cell, found by column key and row number, with a color type read through
 * StringEnumNotExistConverter.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Reports.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.Reports
{
    public class ReportCellColorModel
    {
        public string ColumnKey { get; set; }

        public int RowNumber { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public ReportColorType ColorType { get; set; }
    }
}
