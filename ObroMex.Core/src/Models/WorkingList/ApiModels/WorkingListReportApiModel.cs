/*
 * Describes a report by id and name with its filters; each filter gives its type, read from a
 * string enum, and whether it is on and editable.
 */
using System.Collections.Generic;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using Newtonsoft.Json;

namespace ObroMex.Core.Models.WorkingList.ApiModels
{
    public class WorkingListReportApiModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<WorkingListReportFilterApiModel> Filters { get; set; }
    }

    public class WorkingListReportFilterApiModel
    {
        [JsonConverter(typeof(StringEnumNotExistConverter))]
        public WorkingListFilterType FilterName { get; set; }
        public bool IsOn { get; set; }
        public bool IsEditable { get; set; }
    }
}
