/*
 * Describes a sorting report by an id and a name, with the name read through
 * StringEnumNotExistConverter, together with its list of filters.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ObroMex.Core.Models.SortingGate
{
    public class SortingReportModel
    {
        #region Properties

        public int Id { get; set; }

        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public SortingReportType Name { get; set; }
        public List<SortingReportFilter> Filter { get; set; } 
        #endregion
    }
}
