/*
 * Card for a single group, shown as three tabs: details, a chart and the group's members. InitTabs
 * builds the three child view models into Tabs, then CreateEntityCard loads the group and fills
 * the selected tab. InitCurrentTab is the shared load path: it fetches group info, resets the
 * shared toolbar, and refreshes only the selected tab's child. The group's plan decides whether
 * the chart tab exists, and GetEntityInfo removes or restores it on each load. The toolbar, title
 * and name-change handler are shared with the child view models and with navigation events, so the
 * order of these calls matters.
 */
using ObroMex.Core.Models.System.BizModel;

namespace ObroMex.Core.ViewModels.Cards.GroupCard
{
#region Using

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CowCard;
using Enums;
using global::MvvmCross.Commands;
using global::MvvmCross.ViewModels;
using ObroMex.Core.Infra.ExtensionMethods;
using Models.Chart.Enums;
using Models.Enums;
using Models.Group;
using Models.Wrappers;
using Navigation = Enums.Navigation;

#endregion

public class GroupCardViewModel : BaseEntityCardViewModel<GroupInfoModel>
{

	/// <summary>
	/// Icon name the toolbar shows on its right while no filter view is open.
	/// </summary>
	private const string GroupIcon = "group";

	#region Observerble Properties

	private bool _isGraphTabVisible;

	#endregion

	#region The Dependency Object

	private GroupChartViewModel _groupChartVm;

	private GroupDetailsViewModel _groupDetailsVm;

	private GroupMembersViewModel _groupMembersVm;

	#endregion

	#region Properities

	public bool IsGraphTabVisible
	{
		get => _isGraphTabVisible;
		private set
		{
			_isGraphTabVisible = value;
			RaisePropertyChanged(() => IsGraphTabVisible);
		}
	}

	public GroupChartViewModel GroupChartVm
	{
		get => _groupChartVm;
		set => SetProperty(ref _groupChartVm, value);
	}

	public GroupDetailsViewModel GroupDetailsVm
	{
		get => _groupDetailsVm;
		set => SetProperty(ref _groupDetailsVm, value);
	}

	public GroupMembersViewModel GroupMembersVm
	{
		get => _groupMembersVm;
		set => SetProperty(ref _groupMembersVm, value);
	}

	public override string EntityName => EntityInfo?.GroupName;

	public override bool IsInMemberTabs => SelectedTab == CardTabs.Members;

	public override ApplicationPlan EntityApplicationPlan
	{
		get => base.EntityApplicationPlan;
		// The visibility flag is set before the base plan, so GetEntityInfo sees a current
		// IsGraphTabVisible when it adds or removes the chart tab.
		set
		{
			var applicationPlan = value;
			IsGraphTabVisible = AppServices.BizModelRepository.IsGroupTabsVisible(applicationPlan);
			base.EntityApplicationPlan = applicationPlan;
		}
	}
	#endregion

	public GroupCardViewModel()
	{
		// One toolbar command that acts by tab: on the chart it toggles the selected-graph view,
		// on members it opens sort and filter, and on details it does nothing.
		ToolbarViewModel = new CardToolbarWrapper(new MvxCommand(() =>
										{
											if (GroupChartVm != null && SelectedTab == CardTabs.Chart)
											{
												GroupChartVm.IsVisibleSelectedGraphView = !GroupChartVm.IsVisibleSelectedGraphView;
												return;
											}

											if (GroupMembersVm != null && SelectedTab == CardTabs.Members)
											{
												GroupMembersVm.ShowSortFilterModeCommand.Execute();
											}
										}), "#FFFFFF", "#FFFFFF")
								{
									// This command only acts on the chart tab.
									ShowSortFilterModeCommand = new MvxCommand(OnShowSortFilterMode)
								};
	}

	public override void SetSelectedTabAndChart()
	{
		base.SetSelectedTabAndChart();
		var initCardTab = CardTabs.Details;

		// Navigation.None keeps the tab chosen by the base; values not listed here fall back to
		// Details. GroupChartVm must already exist, so InitTabs has to run before this.
		switch (NavigationParam)
		{
			case Navigation.None:
				return;
			case Navigation.GroupRoutineActivityGraph:
				initCardTab = CardTabs.Chart;
				GroupChartVm.InitGraphValue = GraphType.ActivityGraph;
				break;
			case Navigation.GroupRoutineRuminationGraph:
				initCardTab = CardTabs.Chart;
				GroupChartVm.InitGraphValue = GraphType.RuminationGraph;
				break;
		}

		SelectedTab = initCardTab;
	}

	public override async Task CreateEntityCard(int entityId, Navigation navigation)
	{

		// Tabs are built before the base load so the child view models exist when the base uses
		// them.
		await InitTabs().ConfigureAwait(false);
		await base.CreateEntityCard(entityId, navigation);

		// An entity id of 0 after the base call means no group is loaded, so no tab is filled.
		if (EntityId == 0)
		{
			return;
		}

		await InitCurrentTab().ConfigureAwait(false);
	}

	public override Task InitTabs()
	{
		// The tab set is rebuilt from scratch, so any earlier child view models and their state
		// are dropped. It is built at once, not on a pool thread: the card's view, made right after
		// navigation, builds its pages from these child view models.
		new Action(() =>
						{
							SelectedTab = CardTabs.Details;
							Tabs        = new Dictionary<CardTabs, IMvxViewModel>();

							GroupDetailsVm = new GroupDetailsViewModel(this);
							Tabs.AddOrUpdate(CardTabs.Details, GroupDetailsVm);

							GroupChartVm = new GroupChartViewModel(this, chartName =>
							{
								// The chart reports its current chart name, which becomes the
								// toolbar's left text.
								ToolbarViewModel.LeftText = chartName;
							});
							Tabs.AddOrUpdate(CardTabs.Chart, GroupChartVm);

							GroupMembersVm = new GroupMembersViewModel(this);
							Tabs.AddOrUpdate(CardTabs.Members, GroupMembersVm);
						}).Invoke();
		return Task.CompletedTask;
	}

	public override async Task GetEntityInfo()
	{
		EntityType = EntityTypes.Group;
		var response = await AppServices.DataService.GetGroupInfo(EntityId).ConfigureAwait(false);

		// On an error or empty response the earlier EntityInfo, title and tabs are left unchanged.
		if (response.HasError || !response.HasData)
		{
			return;
		}

		EntityInfo                    = response.Data;
		Title                         = EntityName;
		// A group with no plan counts as ApplicationPlan.None, which also makes IsFinishingEntity
		// false.
		EntityApplicationPlan         = (EntityInfo?.Plan ?? ApplicationPlan.None);
		IsFinishingEntity             = EntityApplicationPlan == ApplicationPlan.Finishing;
		if (!IsGraphTabVisible)
		{
			// When the plan hides the graph tab, a selected chart tab falls back to Details, and
			// the property change makes the view re-read the selection.
			Tabs.RemoveIfExist(CardTabs.Chart);
			if (SelectedTab == CardTabs.Chart)
			{
				SelectedTab = CardTabs.Details;
			}
			await RaisePropertyChanged(() => SelectedTab);
		}
		else if (!Tabs.ContainsKey(CardTabs.Chart)) 
		{
			// The chart view model stays in GroupChartVm while hidden, so it can be added back
			// without rebuilding it.
			Tabs.AddOrUpdate(CardTabs.Chart, GroupChartVm);
			await RaisePropertyChanged(() => SelectedTab);
		}
	}

	public override async Task InitCurrentTab()
	{
		try
		{

			IsLoading                = true;
			ToolbarViewModel.LeftIcon = null;
			// Group info is loaded before the switch, so a chart tab the plan just hid has already
			// become Details.
			await GetEntityInfo().ConfigureAwait(false);
			// A network error while loading runs this method again; the registration is dropped in
			// finally, so it only covers this load.
			RegisterForNetWorkError(InitCurrentTab);
			// The toolbar is reset for each tab and only the group icon is restored, so each case
			// sets its own texts and icons.
			ToolbarViewModel.Reset();
			ToolbarViewModel.RightIcon = GroupIcon;

			switch (SelectedTab)
			{
				case CardTabs.Details:
					ToolbarViewModel.LeftText = TextSource["AnimalCard_Details"];
					AppServices.AnalyticBizModelProvider.TrackView("group_details", IsFinishingEntity);
					await GroupDetailsVm.RefreshGroupDetails().ConfigureAwait(false);
					ToolbarViewModel.RightText = GroupDetailsVm.NumberOfEntities;
					break;
				case CardTabs.Chart:
					ToolbarViewModel.LeftIcon = "dropdown_arrow";
					AppServices.AnalyticBizModelProvider.TrackView("group_graphs", IsFinishingEntity);
					GroupChartVm.SetPossibleGraphTypes();
					await GroupChartVm.RefreshChartData(true).ConfigureAwait(false);
					break;
				case CardTabs.Members:
					ToolbarViewModel.LeftIcon = "filter_add";
					ToolbarViewModel.LeftText = TextSource["EntityCard_AllAnimals"];
					AppServices.AnalyticBizModelProvider.TrackView("group_all_animals", IsFinishingEntity);
					await GroupMembersVm.RefreshEntityMembers().ConfigureAwait(false);
					break;
			}
		}
		catch (Exception ex)
		{
			AppServices.LogService.HandleException(ex);
		}
		finally
		{
			IsLoading = false;
			// IsLoading is cleared even when loading fails.
			UnRegisterForNetWorkError();
		}
	}

	public void ShowFilterView()
	{
		// The filter icon replaces the group icon on the right; HideFilterView restores it.
		ToolbarViewModel.ShowFilterIcon = true;
		ToolbarViewModel.RightIcon      = null;
	}

	public void HideFilterView()
	{
		ToolbarViewModel.ShowFilterIcon = false;
		ToolbarViewModel.RightIcon      = GroupIcon;
	}

	private void OnShowSortFilterMode()
	{
		if (SelectedTab == CardTabs.Chart)	
		{
			GroupChartVm.OnShowSortFilterMode();
		}
	}

	public override async Task OnSelectedTabCommand(CardTabs tabId)
	{
		try
		{
			ToolbarViewModel.ShowFilterIcon = false;
			// In suspend mode the details tab is refused; raising SelectedTab makes the view show
			// the unchanged tab again.
			if (AppServices.BizModelRepository.IsSuspendMode && tabId == CardTabs.Details)
			{
				AppServices.BizModelRepository.ShowSuspendModeMessage();
				await RaisePropertyChanged(() => SelectedTab);
				return;
			}

			// Picking the tab that is already selected does not reload it.
			if (SelectedTab != tabId)
			{
				SelectedTab = tabId;
				await InitCurrentTab().ConfigureAwait(false);
			}
		}
		catch (Exception e) 
		{
			AppServices.LogService.HandleException(e); 
		}
	}
	#region Navigation
	
	public override void OnNavigateFrom()
	{
		try
		{
			base.OnNavigateFrom();
			// While the chart ignores orientation, leaving the page keeps the title, the
			// orientation subscription and the name handler.
			if (GroupChartVm != null && GroupChartVm.IgnoreOrientation)
			{
				return;
			}

			Title = string.Empty;
			UnSubscribOrientationChanged();
			AppServices.CacheService.EntityNameChanged -= OnEntityNameChaged;
		}
		catch (Exception ex) 
		{
			AppServices.LogService.HandleException(ex); 
		}
	}

	public override void OnNavigateTo()
	{
		try
		{
			base.OnNavigateTo();
			SubscribOrientationChanged();
			Title = EntityName;
			// Removing the handler before adding it keeps a single subscription when the card is
			// shown more than once.
			AppServices.CacheService.EntityNameChanged -= OnEntityNameChaged;
			AppServices.CacheService.EntityNameChanged += OnEntityNameChaged;
		}
		catch (Exception ex) 
		{
			AppServices.LogService.HandleException(ex); 
		}
	}
	#endregion
}
}
