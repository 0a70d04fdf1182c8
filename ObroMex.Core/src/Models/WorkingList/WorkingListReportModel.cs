/*
 * Builds a report definition from its API model. The name is translated, and each API filter is
 * wrapped as a WorkingListReportFilterModel.
 */
using System.Collections.Generic;
using System.Linq;
using static ObroMex.Core.Converters.StaticConverters;
using ObroMex.Core.Models.WorkingList.ApiModels;

namespace ObroMex.Core.Models.WorkingList
{
    public class WorkingListReportModel
    {
        public WorkingListReportModel(WorkingListReportApiModel apiModel)
        {
            Id = apiModel.Id;
            // Stores the translated text, not the raw name from the API.
            Name = TextSourceConverter.GetTranslation(apiModel.Name);
            // Null API filters leave Filters null rather than empty.
            Filters = apiModel.Filters?.Select(f => new WorkingListReportFilterModel(f)).ToList();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public List<WorkingListReportFilterModel> Filters { get; set; }
    }
}
