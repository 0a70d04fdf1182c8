/*
 * Culled animal list that no user can add entries to.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Cows;

namespace ObroMex.Core.ViewModels.AnimalList
{
    public class CulledListViewModel : BaseReportListViewModel
    {
        public override ReportListType ReportListType => ReportListType.CulledList;
        public override void SetIfCanAddEntity() => CanAddEntity = false;
    }
}
