/*
 * Describes one report filter: its code, read through StringEnumNotExistConverter, and whether the
 * filter is default and whether it is editable.
 */
using ObroMex.Core.Converters;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingReportFilter
    {
        #region Properties

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public SortingReportFilterType Code { get; set; }
        public bool Default { get; set; }
        public bool Editable { get; set; }

        #endregion
    }
}
