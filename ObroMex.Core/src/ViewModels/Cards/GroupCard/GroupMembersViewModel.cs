/*
 * Lists one group's animals for the group card, using the parent card's IsFinishingEntity to
 * choose the finishing or the breeding endpoint. It passes the entity id, filter text, limit and
 * sort text to that endpoint.
 */
using System.Threading.Tasks;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.ViewModels.Cards.GroupCard
{
    public class GroupMembersViewModel : BaseEntityMemberViewModel
    {
        public GroupMembersViewModel(IBaseEntityCardViewModel parentCard) : base(parentCard)
        {
        }

        protected override Task<WebResult<ReportResponseModel>> ApiCall()
        {
            if (ParentCard.IsFinishingEntity)
            {
                return AppServices.DataService.GetAllGroupAnimalsFinishing(ParentCard.EntityId, SortFilterModel.FilterText, LimitReport, SortFilterModel.SortText);
            }

            return AppServices.DataService.GetAllGroupAnimalsBreeding(ParentCard.EntityId, SortFilterModel.FilterText, LimitReport, SortFilterModel.SortText);

        }

        protected override Task<WebResult<ReportSortSavingModel>> UpdateSortingApiCall()
        {
            // Nothing is sent here; an already-completed, empty result is returned.
            return Task.FromResult(new WebResult<ReportSortSavingModel>());
        }
    }
}
