/*
 * Drives a branch card screen with three tabs: branch details, charts and member animals.
 * CreateEntityCard builds all three tab view models through InitTabs, lets the base card set
 * itself up, then calls InitCurrentTab. InitCurrentTab reloads the branch info, resets the toolbar
 * and refreshes only the tab named by SelectedTab. Later tab switches come through
 * OnSelectedTabCommand and rerun InitCurrentTab. Each tab view model gets this card as its parent
 * and reads EntityId, EntityName and IsFinishingEntity back from it, while the one toolbar command
 * acts on whichever of them is selected.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Branches;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Core.Models.Wrappers;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.Cards.BranchCard
{
	public class BranchCardViewModel : BaseEntityCardViewModel<BranchDetailsFinishingModel>
	{
		private BranchChartViewModel _branchChartVm;
		private BranchDetailsViewModel _branchDetailsVm;
		private BranchMembersViewModel _branchMembersVm;
		private bool _isBranchMemberTabVisible;

		/// <summary>
		/// An auto-property with no change notification; only the EntityApplicationPlan setter
		/// below sets it here.
		/// </summary>
		public bool IsTabPlaceHolderVisible { get; private set; }

		public BranchChartViewModel BranchChartVm
		{
			get => _branchChartVm;
			set { SetProperty(ref _branchChartVm, value); }
		}

		public BranchDetailsViewModel BranchDetailsVm
		{
			get => _branchDetailsVm;
			set { SetProperty(ref _branchDetailsVm, value); }
		}


		public BranchMembersViewModel BranchMembersVm
		{
			get => _branchMembersVm;
			set { SetProperty(ref _branchMembersVm, value); }
		}

		public bool IsBranchMemberTabVisible
		{
			get => _isBranchMemberTabVisible;
			set { SetProperty(ref _isBranchMemberTabVisible, value); }
		}

		public override bool IsInMemberTabs => SelectedTab == CardTabs.Members;

		#region Card properties

		/// <summary>
		/// This property of Branch Card vm return branch or group
		/// </summary>
		public override string EntityName => ReportHelper.GetLocalizationName(EntityInfo?.GroupBranchName);

		public override ApplicationPlan EntityApplicationPlan
		{
			get => base.EntityApplicationPlan;
			set
			{
				var applicationPlan = value;
				// Any assignment to the plan, whatever its value, marks the placeholder visible
				// before the base stores the plan.
				IsTabPlaceHolderVisible = true;
				base.EntityApplicationPlan = applicationPlan;
			}
		}

		#endregion
				
		public BranchCardViewModel()
		{
			//dummy command, it will sit on top of the left title, and activated only on charts and members tabs.
			ToolbarViewModel = new CardToolbarWrapper(new MvxCommand(() =>
			{
				// The tab view models stay null until InitTabs runs, so a tap before then fails
				// both checks. On the Details tab neither branch matches, so a tap does nothing.
				if(BranchChartVm!=null && SelectedTab == CardTabs.Chart)
				{
					BranchChartVm.IsVisibleSelectedGraphView = !BranchChartVm.IsVisibleSelectedGraphView;
				}
				else if (BranchMembersVm != null && SelectedTab == CardTabs.Members)
				{
					BranchMembersVm.ShowSortFilterModeCommand.Execute();
				}
			}), "#FFFFFF", "#FFFFFF");
			// Read once, when the card is constructed.
			IsBranchMemberTabVisible = AppServices.BizModelRepository.HasFinishingPackage;
		}


		/// <summary>
		/// description: open Branches details,charts and members tab vm and add them to tabs dictionary
		/// </summary>
		public override Task InitTabs()
		{
			// Creates all three tab view models before CreateEntityCard calls the base, so none of
			// them is null when InitCurrentTab switches on SelectedTab. They are made at once, not on
			// a pool thread: the card's view, made right after navigation, builds its pages from them.
			var init = new Task(() =>
			{
				// Each call starts over on the Details tab, with a new dictionary and new tab view
				// models that replace any built earlier.
				SelectedTab = CardTabs.Details;
				Tabs = new System.Collections.Generic.Dictionary<CardTabs, MvvmCross.ViewModels.IMvxViewModel>();
				BranchDetailsVm = new BranchDetailsViewModel(this);
				Tabs.AddOrUpdate(CardTabs.Details, BranchDetailsVm);
				// The callback lets the chart view model write the chosen chart's name into the
				// toolbar's left text.
				BranchChartVm = new BranchChartViewModel(this, (chartName) =>
				{
					ToolbarViewModel.LeftText = chartName;
				});
				Tabs.AddOrUpdate(CardTabs.Chart, BranchChartVm);
				BranchMembersVm = new BranchMembersViewModel(this);
				Tabs.AddOrUpdate(CardTabs.Members, BranchMembersVm);
			});
			init.RunSynchronously();
			return init;
		}


		/// <summary>
		/// set to selected tab and chart
		/// </summary>
		public override void SetSelectedTabAndChart()
		{
			base.SetSelectedTabAndChart();

			var tmpTabIndex = CardTabs.Details;

			// When the card was opened for a chart, the tab chosen by the base call is kept; every
			// other navigation lands on Details.
			if (NavigationParam == Navigation.Chart)
				return;

			SelectedTab = tmpTabIndex;
			
		}		

		/// <summary>
		/// update entity Id and setup screen
		/// </summary>
		public override async Task CreateEntityCard(int entityId, Navigation navigation)
		{

			// InitTabs runs its work synchronously and returns a finished task, so the tab view
			// models exist before the base card setup starts.
			await InitTabs();

			await base.CreateEntityCard(entityId, navigation);

			// An entity id of 0 leaves the card set up but loads no branch info or tab data.
			if (entityId == 0) return;
			
			await InitCurrentTab().ConfigureAwait(false);
		}

		/// <summary>
		/// get all entity properties 
		/// </summary>
		public override async Task GetEntityInfo()
		{
			EntityType = EntityTypes.Branch;
			// Assigning through the overridden setter also sets IsTabPlaceHolderVisible to true.
			EntityApplicationPlan = ApplicationPlan.Finishing;
			IsFinishingEntity = true;

			var result = await AppServices.DataService.GetBranchInfo(EntityId).ConfigureAwait(false);
			// On failure the method returns without throwing, and EntityInfo keeps its earlier
			// value, so InitCurrentTab still goes on to load the selected tab.
			if (result.HasError || !result.HasData)
			{
				ErrorHelper.ShowInternalServerError();
				return;
			}

			EntityInfo = result.Data;
			// EntityName is derived from EntityInfo, so the title can only be set after the new
			// info is stored.
			Title = EntityName;

			if (!IsTabPlaceHolderVisible)
			{
				SelectedTab = CardTabs.Details;
				await RaisePropertyChanged(() => SelectedTab);
			}
		}

		public override async Task InitCurrentTab()
		{
			try
			{
				IsLoading = true;

				ToolbarViewModel.LeftIcon = null;

				await GetEntityInfo();
				// Registers this method with the base's network-error handling; the finally block
				// unregisters it, so it stays registered only while this load runs.
				RegisterForNetWorkError(InitCurrentTab);

				// The reset comes after GetEntityInfo, so the tab-specific icon and text below go
				// onto a fresh toolbar.
				ToolbarViewModel.Reset();
				ToolbarViewModel.RightIcon = "group";

				switch (SelectedTab)
				{
					case CardTabs.Details:
						ToolbarViewModel.LeftText = TextSource["AnimalCard_Details"];
						AppServices.AnalyticBizModelProvider.TrackView("branch_details", IsFinishingEntity);
						await BranchDetailsVm.RefreshBranchDetails().ConfigureAwait(false);
						break;
					// This case sets no left text; the chart name comes through the callback given
					// to BranchChartViewModel in InitTabs.
					case CardTabs.Chart:
						ToolbarViewModel.LeftIcon = "dropdown_arrow";
						AppServices.AnalyticBizModelProvider.TrackView("branch_graphs", IsFinishingEntity);
						BranchChartVm.SetPossibleGraphTypes();
						await BranchChartVm.RefreshChartData(true).ConfigureAwait(false);
						break;
					case CardTabs.Members:
						ToolbarViewModel.LeftText = TextSource["EntityCard_AllGroups"];
						AppServices.AnalyticBizModelProvider.TrackView("branch_all_animals", IsFinishingEntity);
						await BranchMembersVm.RefreshEntityMembers().ConfigureAwait(false);
						break;
				}
			}
			catch (Exception ex)
			{
				// Exceptions from GetEntityInfo or a tab refresh are logged here and not rethrown.
				AppServices.LogService.HandleException(ex);
			}
			finally
			{
				IsLoading = false;
				UnRegisterForNetWorkError();
			}
		}

		/// <summary>
		/// on tab selected
		/// </summary>
		public override async Task OnSelectedTabCommand(CardTabs tabIndex)
		{
			try
			{
				// In suspend mode the Chart tab is refused: SelectedTab keeps its value, and the
				// change notification lets bound views read it again.
				if (AppServices.BizModelRepository.IsSuspendMode && tabIndex == CardTabs.Chart)
				{
					AppServices.BizModelRepository.ShowSuspendModeMessage();
					await RaisePropertyChanged(() => SelectedTab);
					return;
				}
				// Picking the tab that is already selected does not reload it.
				if (SelectedTab == tabIndex) return;
				
				SelectedTab = tabIndex;
				await InitCurrentTab().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				AppServices.LogService.HandleException(ex);
			}
		}

		/// <summary>
		/// clear property on navigate from
		/// </summary>
		public override void OnNavigateFrom()
		{
			try
			{
				base.OnNavigateFrom();
				Title = string.Empty;
				UnSubscribOrientationChanged();
				AppServices.CacheService.EntityNameChanged -= OnEntityNameChaged;
			}
			catch (Exception ex)
			{
				AppServices.LogService.HandleException(ex);
			}
		}

		/// <summary>
		/// OnNavigateTo
		/// </summary>
		public override void OnNavigateTo()
		{
			try
			{
				base.OnNavigateTo();
				SubscribOrientationChanged();
				Title = EntityName;
				// Removing the handler before adding it keeps it attached once, even when
				// OnNavigateTo runs several times.
				AppServices.CacheService.EntityNameChanged -= OnEntityNameChaged;
				AppServices.CacheService.EntityNameChanged += OnEntityNameChaged;
			}
			catch (Exception ex)
			{
				AppServices.LogService.HandleException(ex);
			}
		}

	}
}
