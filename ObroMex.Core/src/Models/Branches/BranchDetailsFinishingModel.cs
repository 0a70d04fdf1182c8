/*
 * Finishing branch details that add an id, a localized branch name and a branch number to the
 * shared animal info.
 */
using ObroMex.Core.Models.Base;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.Models.Branches
{
    public class BranchDetailsFinishingModel : BaseInfoModel
    {
        public int Id { get; set; }
        public DynamicLocalizationModel GroupBranchName { get; set; }
        public int GroupBranchNumber { get; set; }
    }
}
