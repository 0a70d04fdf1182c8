/*
 * Drives a cow's card screen, which has Events, Chart and Details tabs, a toolbar and sorting
 * actions. CreateEntityCard builds the three tab view models first and then lets the base store
 * the id and navigation value, which can preselect the Chart tab and its initial graph through
 * SetSelectedTabAndChart. InitCurrentTab reloads the animal info on every tab load. That reload
 * can drop or restore the Chart tab depending on plan and entity type, and it moves the selection
 * back to Events when needed. The navigation hooks attach and detach the orientation and
 * entity-name handlers in pairs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.ViewModels.EventActions;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace ObroMex.Core.ViewModels.Cards.CowCard
{
    public class CowCardViewModel : BaseEntityCardViewModel<AnimalInfoModel>
    {
        #region Constructor
        public CowCardViewModel()
        {
            // The toolbar command only toggles the chart's graph selector while the Chart tab is
            // showing and its view model exists; on other tabs it does nothing.
            ToolbarViewModel = new CardToolbarWrapper(new MvxCommand(() =>
            {
                if (CardChartVm != null && SelectedTab == CardTabs.Chart)
                {
                    CardChartVm.IsVisibleSelectedGraphView = !CardChartVm.IsVisibleSelectedGraphView; 
                }
            }),"#FFFFFF");
        }
        #endregion

        #region MemberVariables

        private List<Models.Chart.Setup.SetupMenu> _setupMenus;
        private ICommand _setQuickSortForAnimalCommand;
        private ICommand _navigateToSortAnimalActionViewCommand;

        #endregion

        #region Properties

        public List<Models.Chart.Setup.SetupMenu> SetupMenus
        {
            get { return _setupMenus; }
            set { SetProperty(ref _setupMenus, value); }
        }

        public CowEventViewModel CardEventVm { get; set; }

        public CowChartViewModel CardChartVm { get; set; }

        public CowDetailsViewModel CardDetailsVm { get; set; }

        public override bool IsInMemberTabs => false;

        public override string EntityName => EntityInfo?.AnimalName;

        #endregion

        #region Overrides

        public override async Task CreateEntityCard(int entityId, Navigation navigation)
        {
            // Tabs must exist before base.CreateEntityCard runs, because setting NavigationParam
            // there calls SetSelectedTabAndChart, which writes to CardChartVm.InitGraphValue.
            await InitTabs().ConfigureAwait(false);
            await base.CreateEntityCard(entityId, navigation);

            // With no entity id the card stops here: no sort menu is built, no tab data is loaded
            // and ViewModelInitialize stays unset.
            if (EntityId == 0)
                return;

            // The sort menu is offered only when login data exists, sorting is enabled and the
            // user is not view-only; otherwise SetupMenus keeps its previous value.
            if (AppServices?.LoginService?.LoginData != null && AppServices.LoginService.LoginData.IsSortingEnabled && !IsViewOnlyUser)
            {
                SetupMenus = new List<Models.Chart.Setup.SetupMenu>() {
                    new Models.Chart.Setup.SetupMenu(){Title= TextSource["CowCardView_Quick_Sort"],IconName="quicksort",Command= SetQuickSortForAnimalForAnimalCommand},
                    new Models.Chart.Setup.SetupMenu(){Title= TextSource["CowCardView_Schedule_Sort"],IconName="sorting",Command= NavigateToSortAnimalActionViewCommand}
                };
            }
           
            await InitCurrentTab().ConfigureAwait(false);

            ViewModelInitialize = true;
        }

        public override Task InitTabs()
        {
            // Runs before the card's view is shown, which builds its pages from these tabs.
            // SelectedTab is reset to Events here, before the navigation hook may change it.
            var init = new Task(() =>
            {
                SelectedTab = CardTabs.Events;
                Tabs = new Dictionary<CardTabs, IMvxViewModel>();
                CardEventVm = new CowEventViewModel(this);
                Tabs.AddOrUpdate(CardTabs.Events, CardEventVm);

                // The chart reports its chart name through this callback, and that name becomes
                // the toolbar's left text.
                CardChartVm = new CowChartViewModel(this, chartName => { ToolbarViewModel.LeftText = chartName; });
                Tabs.AddOrUpdate(CardTabs.Chart, CardChartVm);

                CardDetailsVm = new CowDetailsViewModel(this);
                Tabs.AddOrUpdate(CardTabs.Details, CardDetailsVm);
            });
            // Running the task synchronously finishes all tab setup on the calling thread, and an
            // already-completed task is returned, so awaiting it adds no delay.
            init.RunSynchronously();
            return init;
        }

        public override async Task GetEntityInfo()
        {
            var animalInfoModel = await AppServices.DataService.GetAnimalInfo(EntityId);
            // On an error or an empty result nothing changes, so the previous entity info, title
            // and tabs stay.
            if (!animalInfoModel.HasError && animalInfoModel.HasData)
            {
                EntityInfo = animalInfoModel.Data;
                Title = EntityInfo.AnimalName;
                ToolbarViewModel.RightIcon = ReportHelper.GetLactationStatus(EntityInfo.Status.GetValueOrDefault());
                // Any sex other than Male is treated as a cow.
                EntityType = EntityInfo.Sex == Sex.Male ? EntityTypes.Male : EntityTypes.Cow;
                EntityApplicationPlan = EntityInfo.Plan;
                IsFinishingEntity = EntityInfo.Plan == Models.System.BizModel.ApplicationPlan.Finishing;
                // For example, a card opened with CowCardHealthGraph has Chart selected. If the
                // plan and type hide the graph, Chart is removed and the selection falls back to
                // Events. Because InitCurrentTab calls this before its switch, the Events tab is
                // the one that gets loaded.
                if (!AppServices.BizModelRepository.IsAnimalGraphTabVisible(EntityApplicationPlan, EntityType))
                {
                    Tabs.RemoveIfExist(CardTabs.Chart);

                // When another tab stays selected, the notification still fires so bound views can
                // react to the smaller Tabs.
                if (SelectedTab == CardTabs.Chart)
                        SelectedTab = CardTabs.Events;
                    else
                        await RaisePropertyChanged(() => SelectedTab);
                }
                else if (!Tabs.ContainsKey(CardTabs.Chart))
                {
                    // The same CardChartVm instance is put back when the graph becomes visible
                    // again, so its state is kept.
                    Tabs.AddOrUpdate(CardTabs.Chart, CardChartVm);
                    await RaisePropertyChanged(() => SelectedTab);
                }
            }
        }

        public ICommand SetQuickSortForAnimalForAnimalCommand
        {
            get
            {
                _setQuickSortForAnimalCommand = _setQuickSortForAnimalCommand ?? new MvxAsyncCommand(async () =>
                {
                    // The animal is identified by Title, the animal name set by GetEntityInfo, and
                    // not by EntityId.
                    var serviceResult = await AppServices.DataService.SetQuickSortForAnimal(Title);
                    if(serviceResult.HasError)
                        AppServices.NotifyUserProvider.ShowDone(TextSource["General_FailureToast"], "quicksort", "#F04C39");
                    else
                        AppServices.NotifyUserProvider.ShowDone(TextSource["General_DoneToast"], "quicksort", "#1999D6");

                    // The analytic event is tracked whether or not the service call failed.
                    AppServices.AnalyticBizModelProvider.TrackEvent("sort_gate", "quick_sort", "quick_sort",
                        IsFinishingEntity);

                });
                return _setQuickSortForAnimalCommand;
            }
        }

        public ICommand NavigateToSortAnimalActionViewCommand
        {
            get
            {
                _navigateToSortAnimalActionViewCommand = _navigateToSortAnimalActionViewCommand ??
                    new MvxAsyncCommand(OnNavigateToSortAnimalActionViewCommand);
                return _navigateToSortAnimalActionViewCommand;
            }
        }

        private async Task OnNavigateToSortAnimalActionViewCommand()
        {
            // Builds a SortAnimal event action for this animal and passes it to the sort view as
            // JSON in the navigation parameters.
            var model = EventsHelper.GetEventActionModel(new AvailableEventsModel() { Category = EventsCategories.ReproductionAndGeneral, IsEnabled = true, IsVisible = true, Type = EventType.SortAnimal });
            model.EntityName = Title;
            model.EntityId = EntityId;
            var param = new InitParamsWithType<ClientNavigation>() { JsonParams = JsonConvert.SerializeObject(model) };
            await AppServices.NavigationService.NavigateToView<SortAnimalActionViewModel, InitParamsWithType<ClientNavigation>>(param);
        }

        public override async Task OnSelectedTabCommand(CardTabs tabId)
        {
            if (tabId == CardTabs.Chart)
            {
                // Chart data is cleared before the suspend-mode check, so it is cleared even when
                // the switch is refused.
                CardChartVm.ClearChartData();
                if (AppServices.BizModelRepository.IsSuspendMode)
                {
                    AppServices.BizModelRepository.ShowSuspendModeMessage();
                    // Raising the change without changing SelectedTab lets the view return to the
                    // tab that is still selected.
                    await RaisePropertyChanged(() => SelectedTab);
                    return;
                }
            }

            // Tapping the tab that is already selected does not reload it.
            if (SelectedTab != tabId)
            {
                SelectedTab = tabId;
                await InitCurrentTab().ConfigureAwait(false);
            }
        }

        public override async Task InitCurrentTab()
        {
            try
            {
                // IsLoading is reset in the finally block, so a failure in any step still ends the
                // loading state; exceptions are logged and not rethrown.
                IsLoading = true;
                ToolbarViewModel.LeftIcon = null;
                // Loaded before the switch because it may change SelectedTab, for example from
                // Chart to Events.
                await GetEntityInfo().ConfigureAwait(false);

                switch (SelectedTab)
                {
                    case CardTabs.Events:
                        ToolbarViewModel.LeftText = TextSource["AnimalCard_Events"];
                        await CardEventVm.InitEventstData();
                        AppServices.AnalyticBizModelProvider.TrackView("cow_events", IsFinishingEntity);
                        break;
                    case CardTabs.Chart:
                        // The Chart case does not set LeftText, which comes from the chart's name
                        // callback. It only shows the dropdown arrow that goes with the toolbar's
                        // toggle command.
                        ToolbarViewModel.LeftIcon = "dropdown_arrow";
                        CardChartVm.SetPossibleGraphTypes();
                        await CardChartVm.RefreshChartData(false);
                        AppServices.AnalyticBizModelProvider.TrackView("cow_graphs", IsFinishingEntity);
                        break;
                    case CardTabs.Details:
                        ToolbarViewModel.LeftText = TextSource["AnimalCard_Details"];
                        await CardDetailsVm.GetCowDetails();
                        AppServices.AnalyticBizModelProvider.TrackView("cow_details", IsFinishingEntity);
                        break;
                }
                
              
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
                UnRegisterForNetWorkError();
            }
        }

        public override void SetSelectedTabAndChart()
        {
            base.SetSelectedTabAndChart();
            // None leaves the current tab untouched, while any navigation value other than None
            // and the two graph values resets the selection to Events.
            var selectedTab = CardTabs.Events;
            switch (NavigationParam)
            {
                case Navigation.None:
                    return;
                case Navigation.CowCardHealthGraph:
                    selectedTab = CardTabs.Chart;
                    CardChartVm.InitGraphValue = Models.Chart.Enums.GraphType.HealthGraph;
                    break;
                case Navigation.CowCardHeatGraph:
                    selectedTab = CardTabs.Chart;
                    CardChartVm.InitGraphValue = Models.Chart.Enums.GraphType.RepoductionGraph;
                    break;
            }
            SelectedTab = selectedTab;
        }

        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();
            // Clearing Title and removing both handlers balances OnNavigateTo, so repeated visits
            // do not stack entity-name handlers as long as each arrival is matched by a departure.
            Title = string.Empty;
            UnSubscribOrientationChanged();
            AppServices.CacheService.EntityNameChanged -= OnEntityNameChaged;
        }

        public override void OnNavigateTo()
        {
            base.OnNavigateTo();
            SubscribOrientationChanged();
            // EntityName is null until GetEntityInfo has loaded the animal.
            Title = EntityName;
            AppServices.CacheService.EntityNameChanged += OnEntityNameChaged;
        }

        #endregion
    }
}
