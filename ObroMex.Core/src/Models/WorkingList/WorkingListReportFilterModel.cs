/*
 * Copies one report filter's type, on or off state and editability from its API model, which must
 * not be null. Values are read only once, at construction.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Models.WorkingList.ApiModels;

namespace ObroMex.Core.Models.WorkingList
{
    public class WorkingListReportFilterModel
    {
        public WorkingListFilterType FilterName { get; set; }

        public bool IsOn { get; set; }

        public bool IsEditable { get; set; }

        public WorkingListReportFilterModel(WorkingListReportFilterApiModel apiModel)
        {
            FilterName = apiModel.FilterName;
            IsOn = apiModel.IsOn;
            IsEditable = apiModel.IsEditable;
        }
    }
}
