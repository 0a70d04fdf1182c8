/*
 * Supplies the member list of a branch card: ApiCall fetches the branch's animals with the current
 * filter, sort and limit, but only for a finishing entity; otherwise it returns an empty result
 * without a call.
 */
using System.Threading.Tasks;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Reports;

namespace ObroMex.Core.ViewModels.Cards.BranchCard
{
	public class BranchMembersViewModel : BaseEntityMemberViewModel
	{
		public BranchMembersViewModel(IBaseEntityCardViewModel parentCard) : base(parentCard)
		{
			
		}

		protected override Task<WebResult<ReportResponseModel>> ApiCall()
		{
			return ParentCard.IsFinishingEntity ? 
				AppServices.DataService.GetAllBranchAnimalsFinishing(ParentCard.EntityId, SortFilterModel.FilterText, LimitReport, SortFilterModel.SortText) : 
				Task.FromResult(new WebResult<ReportResponseModel>());
		}

		protected override Task<WebResult<ReportSortSavingModel>> UpdateSortingApiCall()
		{
			// Completes at once with an empty result, so no sort choice is sent to the server.
			return Task.FromResult(new WebResult<ReportSortSavingModel>());
		}

	}
}
