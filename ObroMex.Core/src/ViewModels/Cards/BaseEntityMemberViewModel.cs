/*
 * Base for a list tab that lives inside an entity card and shows that entity's members as a
 * report. It keeps a reference to the parent card, writes its row count and filter icon into the
 * parent's toolbar, and refreshes only while the parent card shows its members tab.
 */
namespace ObroMex.Core.ViewModels.Cards
{
	using System.Threading.Tasks;
	using ObroMex.Core.Infra.ExtensionMethods;
	using Models.Reports;
	using ViewModels.Reports;

	public abstract class BaseEntityMemberViewModel : BaseReportsViewModel
	{
		protected readonly IBaseEntityCardViewModel ParentCard;

		protected BaseEntityMemberViewModel(IBaseEntityCardViewModel parentCard)
		{
			ParentCard = parentCard;
			HasSavePreferencesButton = false;
		}

		protected override bool EnableRefresh => ParentCard.IsInMemberTabs;

		public async Task RefreshEntityMembers()
		{
			// Sort and filter options are cleared and the refresh flag set before loading, so a
			// reopened members tab starts unfiltered.
			SortFilterModel.ClearOptions(true);
			NeedToRefesh = true;
			await RefreshData();
		}

		public override void FinishLoading()
		{
			base.FinishLoading();
			ParentCard.ToolbarViewModel.RightText = ToolbarViewModel.RowCount;
			ParentCard.ToolbarViewModel.LeftIcon = SortFilterModel.EnableSortOrFilter ? "filter_add" : null;
		}

		protected override void SetTitle(string title)
		{
			if (!string.IsNullOrEmpty(title))
			{
				title = ParentCard.Title;
			}

			base.SetTitle(title);
		}

		public override void OnRefreshMessage(bool toRefresh)
		{
			base.OnRefreshMessage(toRefresh);
			// The refresh is started without being awaited, so this handler returns before the
			// data arrives.
			RefreshData().SafeFireAndForget();
		}
	}
}
