/*
 * Drives a chart card for the entity of the parent card: it lists the graph types allowed for that
 * entity, tracks the selected one, loads that type's chart setting and graph data, and fills
 * legend values as points are touched. SetPossibleGraphTypes picks SelectedGraph. RefreshChartData
 * then clears old data and runs SetCurrentChartSetting, SetGraphResult (which calls the abstract
 * GetGraphResult of a subclass) and RefreshChartDataExtension, in that order. Chart settings are
 * cached per graph type in _chartSettings. Editing a setup goes out through OnSetupCommand, which
 * parks the setting in AppRepository and subscribes to RefreshMessage, and comes back through
 * SetLocalSetup, which unsubscribes and reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Chart.Setup.Branch;
using ObroMex.Core.Models.Chart.Setup.Cow;
using ObroMex.Core.Models.Chart.Setup.Group;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.ViewModels.Cards.Infra;
using ObroMex.Core.ViewModels.Chart;
using ObroMex.Core.ViewModels.Chart.BranchCharts;
using ObroMex.Core.ViewModels.Chart.CowCharts;
using ObroMex.Core.ViewModels.Chart.GroupChars;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.ViewModels.Cards
{
    public abstract class BaseChartViewModel : BaseViewModel<InitParams>, ICardChartViewModel
    {
        /// <summary>
        /// Subscription to RefreshMessage made by OnSetupCommand; null whenever no subscription is
        /// held, and reset to null by RemoveSetupModelMessage.
        /// </summary>
        private MvxSubscriptionToken _localSetupToken;
        /// <summary>
        /// Set true at the start of every RefreshChartData and false when no graph result came
        /// back; OnSetupCommand refuses to open the setup screen while it is false.
        /// </summary>
        private bool _canNavigateSetup;
        /// <summary>
        /// Cache of chart settings keyed by graph type, filled by SetCurrentChartSetting and set to
        /// null in OnDestroy.
        /// </summary>
        protected Dictionary<GraphType, IChartSettingViewModel<BaseSetupModel>> _chartSettings;
        /// <summary>
        /// Supplies the entity id, entity type, application plan, finishing flag and toolbar that
        /// the loading and navigation code reads.
        /// </summary>
        protected readonly IBaseEntityCardViewModel _parentCard;
        private bool _isVisibleSelectedGraphView;

        private bool _IsEventsVisible;
        private ChartTypeItem _selectedGraph;
        private List<ChartTypeItem> _graphTypesItems;
        private IChartSettingViewModel<BaseSetupModel> _currentChartSetting;
        private List<ChartLegendItem> _legendItems;
        private string _categoryValue;
        private bool _hasData;
        private CoreOrientation _orientation;
        private GraphConsistencyInfo _consistencyInfo;
        private ICommand _setChartTypeCommand;
        private ICommand _setupCommand;
        /// <summary>
        /// Delegate chosen by UpdateLegendAction after each successful load; UpdateLegend forwards
        /// touched-point values to it.
        /// </summary>
        protected Action<string, DateTime, SeriesNames, bool> _updateLegendAction;

        /// <summary>
        /// Starts the view with empty legend values and HasData false, so nothing from a previous
        /// load shows before the first refresh.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
            ClearChartData();
        }

        /// <summary>
        /// Callback from the constructor that receives the translated name of each newly selected
        /// graph.
        /// </summary>
        public Action<string> SetLeftTextToolbar { get; private set; }
        /// <summary>
        /// True while the setup screen is open: set in OnSetupCommand and reset in SetLocalSetup.
        /// </summary>
        public bool IgnoreOrientation { get; private set; }
        public GraphResultModel GraphResult { get; protected set; }

        /// <summary>
        /// One-shot request for the graph to show first; SetPossibleGraphTypes consumes it and
        /// resets it to None.
        /// </summary>
        public GraphType InitGraphValue { get; set; }

        /// <summary>
        /// Raised by OnSetupCommand and lowered again by the next RefreshChartData.
        /// </summary>
        public bool NavigateToSetup { get; set; }

        protected bool EnforceSetupMustHaveAtLeastOneChoice { get; set; } = false;

        public bool IsVisibleSelectedGraphView
        {
            get { return _isVisibleSelectedGraphView; }
            set
            {
                _isVisibleSelectedGraphView = value;
                RaisePropertyChanged(() => IsVisibleSelectedGraphView);
            }
        }

        public bool IsEventsVisible { get => _IsEventsVisible; set => SetProperty(ref _IsEventsVisible, value); }

        /// <summary>
        /// Besides storing the value, the setter pushes its name to the toolbar and marks as
        /// IsSelected exactly those items whose GraphType equals the new selection's, clearing the
        /// flag on all others.
        /// </summary>
        public ChartTypeItem SelectedGraph
        {
            get => _selectedGraph;
            set
            {
                SetProperty(ref _selectedGraph, value);
                SetLeftTextToolbar?.Invoke(_selectedGraph.NameTranslation);
                if (GraphTypesItems.IsNotNullOrEmpty())
                {
                    foreach (var item in GraphTypesItems)
                    {
                        item.IsSelected = item.GraphType == _selectedGraph.GraphType;
                    }
                }
            }
        }

        public List<ChartTypeItem> GraphTypesItems { get => _graphTypesItems; set => SetProperty(ref _graphTypesItems, value); }

        /// <summary>
        /// A non-null setting rebuilds its own legend, and LegendItems then points at that
        /// setting's list before the SetLegend hook runs. Assigning null leaves LegendItems as it
        /// was.
        /// </summary>
        public IChartSettingViewModel<BaseSetupModel> CurrentChartSetting
        {
            get => _currentChartSetting;
            set
            {
                SetProperty(ref _currentChartSetting, value);
                if (_currentChartSetting != null)
                {
                    _currentChartSetting.BuildLegend();
                    LegendItems = _currentChartSetting.LegendItems;
                    SetLegend();
                }
            }
        }

        public List<ChartLegendItem> LegendItems { get => _legendItems; set => SetProperty(ref _legendItems, value); }
        public string CategoryValue { get => _categoryValue; set => SetProperty(ref _categoryValue, value); }
        public bool HasData { get => _hasData; set => SetProperty(ref _hasData, value); }

        /// <summary>
        /// The message and the analytics event only fire when the value actually changes. Landscape
        /// hides the graph-type selector even when the value is unchanged.
        /// </summary>
        public CoreOrientation Orientation
        {
            get => _orientation;
            set
            {
                if (SetProperty(ref _orientation, value))
                {
                    RaiseOrientationChangedMessage();
                    AppServices.AnalyticBizModelProvider.TrackEvent("graph_change_rotation", Orientation.ToString(), _parentCard.IsFinishingEntity);
                }
               
                if (_orientation == CoreOrientation.Landscape)
                {
                    IsVisibleSelectedGraphView = false;
                }
            }
        }

        public StandardGraphModel CalcSTDRumination { get; set; }
        public StandardGraphModel CalcSTDActivity { get; set; }

        public GraphConsistencyInfo ConsistencyInfo
        {
            get => _consistencyInfo;
            set => SetProperty(ref _consistencyInfo, value);
        }

        /// <summary>
        /// Passed to the setup screen as HasMenu.
        /// </summary>
        protected bool HasSetupMenu { get; set; } = true;

        /// <summary>
        /// Collections start empty rather than null, so bindings and the ContainsKey lookup in
        /// SetCurrentChartSetting work before the first load.
        /// </summary>
        protected BaseChartViewModel(IBaseEntityCardViewModel parentCard, Action<string> setLeftTextToolbar)
        {
            ConsistencyInfo = new GraphConsistencyInfo();
            LegendItems = new List<ChartLegendItem>();
            _chartSettings = new Dictionary<GraphType, IChartSettingViewModel<BaseSetupModel>>();
            GraphTypesItems = new List<ChartTypeItem>();
            _parentCard = parentCard;
            SetLeftTextToolbar = setLeftTextToolbar;
        }

        /// <summary>
        /// Both commands are created on first access and then reused.
        /// </summary>
        public ICommand SetChartTypeCommand => _setChartTypeCommand ?? (_setChartTypeCommand = new MvxAsyncCommand<ChartTypeItem>(SetChartType));
        public ICommand SetupCommand => _setupCommand ?? (_setupCommand = new MvxAsyncCommand(OnSetupCommand));


        /// <summary>
        /// Called when the setup return
        /// </summary>
        public void SetLocalSetup(RefreshMessage setupMessage)
        {
            // Unsubscribing here makes the RefreshMessage subscription one-shot per visit to the
            // setup screen.
            IgnoreOrientation = false;
            RemoveSetupModelMessage();
            // Only a message asking for a refresh adopts the edited setting. The reload passes
            // false, so no network-error retry is registered, and it is not awaited.
            if (setupMessage != null && setupMessage.ToRefresh)
            {
                CurrentChartSetting = AppServices.AppRepository.CurrentChartSetting;
                RefreshChartData(false).SafeFireAndForget();
            }

            // Cleared in every case, so the shared slot holds a setting only while the setup
            // screen is open.
            AppServices.AppRepository.CurrentChartSetting = null;
        }
        /// <summary>
        /// The refresh chart data main method
        /// </summary>
        public async Task RefreshChartData(bool register = true)
        {
            NavigateToSetup = false;
            _canNavigateSetup = true;
            try
            {
                IsLoading = true;
                // The retry registered here calls back with true, so it can register again on the
                // next failure.
                if (register)
                    RegisterForNetWorkError(() => RefreshChartData(true));
                // Old data is dropped before loading, so a failed load shows no stale series or
                // legend values.
                GraphResult = null;
                ClearChartData();
                // The setting must be resolved first, because SetGraphResult reads its selected
                // series.
                await SetCurrentChartSetting();
                await SetGraphResult();
                // A null result covers no selection, a failed call and a result with no series. In
                // all three cases setup navigation is blocked and HasData stays false. The finally
                // block still runs on this early return.
                if (GraphResult == null)
                {
                    _canNavigateSetup = false;
                    return;
                }

                // Any series whose points all have a null Y gets its first point set to 0, so
                // every series keeps at least one value. A series with no points is left empty.
                foreach (var item in GraphResult?.Series)
                {
                    if (item.Values.Count > 0 && item.Values.All(point => !point.Y.HasValue))
                        item.Values[0].Y = 0;
                }

                // HasData becomes true only after the extension step finishes. An exception
                // anywhere is logged and leaves HasData false.
                await RefreshChartDataExtension();
                HasData = true;
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                UnRegisterForNetWorkError();
                IsLoading = false;
            }
        }
        /// <summary>
        /// The default picks the legend delegate. An override that skips base leaves
        /// _updateLegendAction as it was.
        /// </summary>
        public virtual Task RefreshChartDataExtension()
        {
            UpdateLegendAction();
            return Task.FromResult(0);
        }

        /// <summary>
        /// Hook run by the CurrentChartSetting setter after the legend is rebuilt; does nothing
        /// here.
        /// </summary>
        public virtual void SetLegend(bool showBarLegend = false) { }

        /// <summary>
        /// The consistency types and the group daily heat stress type use UpdateLegendConsistency;
        /// every other type uses UpDateLegendDateAndTime. This reads SelectedGraph.GraphType, so a
        /// selection must exist.
        /// </summary>
        public void UpdateLegendAction()
        {
            switch (SelectedGraph.GraphType)
            {
                case GraphType.BranchHeatStressGraph:
                    _updateLegendAction = UpDateLegendDateAndTime;
                    break;
                case GraphType.GroupConsistencyGraph:
                case GraphType.GroupDailyHeatStressGraph:
                case GraphType.BranchConsistencyGraph:
                    _updateLegendAction = UpdateLegendConsistency;
                    break;
                default:
                    _updateLegendAction = UpDateLegendDateAndTime;
                    break;
            }
        }

        /// <summary>
        /// Sets the current chart setting for the entities
        /// </summary>
        public virtual async Task SetCurrentChartSetting()
        {
            // With no selection, default(GraphType) is used as the cache key.
            var graphType = SelectedGraph?.GraphType ?? default;
            if (_chartSettings != null && _chartSettings.ContainsKey(graphType))
            {
                CurrentChartSetting = _chartSettings[graphType];
            }
            else
            {
                CurrentChartSetting = null;
            }

            // A cached setting is reused only if it reports HasSetup. Otherwise a fresh one is
            // loaded for the seven listed types. Any other type leaves CurrentChartSetting as it
            // was, either null or the cached one without setup.
            if (CurrentChartSetting == null || !CurrentChartSetting.HasSetup)
            {
                switch (graphType)
                {
                    case GraphType.RepoductionGraph:
                        CurrentChartSetting = await SetSetupModel<HeatSetupModel, HeatChartSettingViewModel>();
                        break;

                    case GraphType.FinishingHealthGraph:
                        CurrentChartSetting = await SetSetupModel<HealthFinishingSetupModel,HealthFinishingChartSettingViewModel>();
                        break;

                    case GraphType.HealthGraph:
                        CurrentChartSetting = await SetSetupModel<HealthSetupModel, HealthChartSettingViewModel>();
                        break;
                    case GraphType.GroupHeatStressGraph:
                        CurrentChartSetting = await SetSetupModel<GroupHeatStressSetupModel, RoutineHeatStressSettingViewModel>();
                        break;
                    case GraphType.GroupDailyHeatStressGraph:
                        CurrentChartSetting = await SetSetupModel<GroupDailyHeatStressSetupModel, DailyHeatStressSettingViewModel>();
                        break;
                    case GraphType.FinishingGroupDailyHeatStressGraph:
                        CurrentChartSetting = await SetSetupModel<FinishingGroupDailyHeatStressSetupModel, FinishingDailyHeatStressSettingViewModel>();
                        break;
                    case GraphType.BranchHeatStressGraph:
                        CurrentChartSetting = await SetSetupModel<BranchHeatStressSetupModel, BranchHeatStressSettingViewModel>();
                        break;
                }
                // A resulting setting is cached, replacing any earlier entry for the type. Without
                // one, the fixed legend from AddLegendItems is used instead.
                if (CurrentChartSetting != null)
                    _chartSettings.AddOrUpdate(graphType, CurrentChartSetting);
                else
                    AddLegendItems();

            }
        }
        /// <summary>
        /// Gets the graph result for the entity
        /// </summary>
        public virtual async Task SetGraphResult()
        {
            GraphResultModel tempGraphResult = null;

            if (SelectedGraph != null)
            {
                string days = null;
                string selectedSeries = null;
                string events = null;

                // The two health graphs ask for 40 days; every other type sends null days.
                if (SelectedGraph.GraphType == GraphType.HealthGraph || SelectedGraph.GraphType == GraphType.FinishingHealthGraph)
                {
                    days = "40";
                }

                if (CurrentChartSetting != null)
                {
                    // A null series string becomes empty. events is the text of a bool: for
                    // example, series "Rumination,Events" gives "True" because the check ignores
                    // case. Without a setting, both values stay null.
                    selectedSeries = CurrentChartSetting.GetSelectedSeriesString() ?? "";

                    events = selectedSeries.ToLower().Contains("events").ToString();
                }

                var result = await GetGraphResult(_parentCard.EntityId, (int)SelectedGraph.GraphType, selectedSeries, events, days);
                // An error or a missing payload shows the generic server error. A successful
                // result with null or empty series is dropped without any message.
                if (result.HasError || !result.HasData)
                {
                    ErrorHelper.ShowInternalServerError();
                }
                else if (!result.Data.Series.IsNullOrEmpty())
                {
                    tempGraphResult = result.Data;
                }
            }

            // Assigned once at the end, so GraphResult is either a result with series or null.
            GraphResult = tempGraphResult;

        }

        /// <summary>
        /// Implemented by subclasses; it receives the parent card's EntityId and the integer value
        /// of the selected GraphType.
        /// </summary>
        public abstract Task<WebResult<GraphResultModel>> GetGraphResult(int cowId, int graphId, string series = null, string events = null, string days = null);

        /// <summary>
        /// Set the legend for the clicked area
        /// </summary>
        public virtual void UpdateLegend(string val, DateTime date, SeriesNames seriesName, bool isWarning)
        {
            // Does nothing until a successful refresh has chosen a delegate.
            _updateLegendAction?.Invoke(val, date, seriesName, isWarning);
        }

        /// <summary>
        /// Clears the Legend Data
        /// </summary>
        public virtual void ClearLegendData()
        {
            // LegendItems is null after OnDestroy.
            if (LegendItems is null)
            {
                return;
            }

            foreach (var item in LegendItems)
            {
                item.Value = "";
                item.SetWarningColor(false);
                CategoryValue = "";
            }
            IsEventsVisible = false;
        }

        /// <summary>
        /// Assigns the chart type that will be shown by the graph
        /// </summary>
        public virtual async Task SetChartType(ChartTypeItem graphType)
        {
            // The selector is always hidden, but a reload happens only when a different item
            // instance is chosen. The analytics event in finally is sent even when nothing changed
            // or the load failed.
            try
            {
                IsVisibleSelectedGraphView = false;
                if (SelectedGraph != graphType)
                {
                    SelectedGraph = graphType;
                    ClearLegendData();

                    await RefreshChartData();
                }

            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                AppServices.AnalyticBizModelProvider.TrackEvent("graph_change_type", SelectedGraph?.GraphType.ToString(), _parentCard.IsFinishingEntity);
            }
        }

        public virtual void UpDateLegendDateAndTime(string val, DateTime date, SeriesNames seriesName, bool isWarning)
        {
            // The format gives an abbreviated month name, the day without padding and a 24-hour
            // time. It is set even when no legend item matches.
            CategoryValue = date.ToString("MMM d, H:mm");

            // The first item for the series is used; a missing or empty item leaves the legend
            // values untouched.
            var item = LegendItems.FirstOrDefault(l => l.Setting.SeriesName == seriesName);

            if (item is null || item.IsEmpty)
            {
                return;
            }

            if (!string.IsNullOrEmpty(item.ValueFormat))
            {
                // ValueFormat is a composite format with the value as {0}: for example, "{0}%"
                // with "12" gives "12%".
                val = string.Format(item.ValueFormat, val);
            }

            item.SetWarningColor(isWarning);
            // Any text containing "nan", in any case (for example "NaN%"), is shown as an empty
            // value.
            item.Value = val.ToLower().Contains("nan") ? string.Empty : val;
        }

        /// <summary>
        /// Runs the same steps as UpDateLegendDateAndTime; UpdateLegendAction selects it for the
        /// consistency graph types.
        /// </summary>
        public virtual void UpdateLegendConsistency(string val, DateTime date, SeriesNames seriesName, bool isWarning)
        {
            CategoryValue = date.ToString("MMM d, H:mm");

            var item = LegendItems.FirstOrDefault(l => l.Setting.SeriesName == seriesName);

            if (item is null || item.IsEmpty)
            {
                return;
            }

            if (!string.IsNullOrEmpty(item.ValueFormat))
            {
                val = string.Format(item.ValueFormat, val);
            }

            item.SetWarningColor(isWarning);
            item.Value = val.ToLower().Contains("nan") ? string.Empty : val;
        }
        /// <summary>
        /// Called when the view is destroy it clears all the variables
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            // A card that came from the presenter keeps all its state. Otherwise the subscription
            // is removed and every chart reference is dropped.
            if (_parentCard.FromPresenter) return;
            RemoveSetupModelMessage();
            LegendItems = null;
            GraphResult = null;
            CurrentChartSetting = null;
            _chartSettings = null;
            _updateLegendAction = null;
        }

        /// <summary>
        /// Adds static legends to the legends bindable
        /// it must be overwrite for having more than one legend item 
        /// for this view model
        /// </summary>
        protected virtual void AddLegendItems()
        {
            // Fixed legends for graph types without a chart setting. Any type not listed gets an
            // empty legend.
            List<ChartLegendItem> tempLegendItems = new List<ChartLegendItem>();

            switch (SelectedGraph.GraphType)
            {
                case GraphType.RuminationGraph:
                    tempLegendItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.CurrentRumination));
                    tempLegendItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.STDRuminationUpper));
                    break;

                case GraphType.ActivityGraph:
                    tempLegendItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.CurrentActivity));
                    tempLegendItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.STDActivityUpper));
                    break;

                case GraphType.GroupConsistencyGraph:
                case GraphType.BranchConsistencyGraph:
                case GraphType.FinishingGroupConsistencyGraph:
                    // The consistency types show variability plus an average item restyled as a
                    // line, with a translated title and no value format, so its raw value is
                    // shown.
                    tempLegendItems.Add(ChartHelper.GetChartLegendItem(SeriesNames.VariabilityOfDailyRumination));

                    var legend = ChartHelper.GetChartLegendItem(SeriesNames.AverageDailyRumination);
                    legend.Title = TextSource["GroupChartView_LegendAverageDailyRum"];
                    legend.Setting.SeriesType = SeriesTypes.Line;
                    legend.IconName = "graph_series_line";
                    legend.ValueFormat = null;
                    tempLegendItems.Add(legend);
                    break;
            }

            LegendItems = tempLegendItems;
        }


        /// <summary>
        /// Always returns a new view model. When the call fails, it is returned without
        /// SetSetupModel having been called, and the caller still caches it.
        /// </summary>
        protected async Task<ViewModel> SetSetupModel<Model, ViewModel>()
                where Model : BaseSetupModel
                where ViewModel : ChartSettingViewModel<Model>, new()
        {
            var vm = new ViewModel();
            var result = await AppServices.DataService.GetSetup<Model>(SelectedGraph.GraphType);

            if (!result.HasError)
            {
                vm.SetSetupModel(result.Data);
            }

            return vm;
        }
        /// <summary>
        /// Items carry their index, and the last one is flagged IsLast. Selection order is: the
        /// one-shot InitGraphValue, where health becomes finishing health for finishing entities;
        /// otherwise the current selection if it is still offered; otherwise the first item. A
        /// requested type that is not offered yields null, and the selection stays unchanged.
        /// </summary>
        public virtual void SetPossibleGraphTypes()
        {
            IsVisibleSelectedGraphView = false; 
            var graphTypes = AppServices.BizModelRepository.GetGraphTypes(_parentCard.EntityApplicationPlan, _parentCard.EntityType);
            var temp = new List<ChartTypeItem>();
            for (int i = 0; i < graphTypes.Count; i++)
            {
                temp.Add(new ChartTypeItem(graphTypes[i], i));

                if (i == graphTypes.Count - 1)
                {
                    temp[i].IsLast = true;
                }
            }

            GraphTypesItems = temp;

            if (GraphTypesItems.Count > 0)
            {
                ChartTypeItem graphTypeItem;

                if (InitGraphValue != GraphType.None)
                {
                    if (_parentCard.IsFinishingEntity && InitGraphValue == GraphType.HealthGraph)
                    {
                        InitGraphValue = GraphType.FinishingHealthGraph;
                    }
                    graphTypeItem = GraphTypesItems.FirstOrDefault(gt => gt.GraphType == InitGraphValue);
                    InitGraphValue = GraphType.None;
                }
                else if (SelectedGraph != null && GraphTypesItems.Any(gt => gt.GraphType == SelectedGraph.GraphType))
                {
                    graphTypeItem = temp.FirstOrDefault(gt => gt.GraphType == SelectedGraph.GraphType);
                }
                else
                {
                    graphTypeItem = temp.FirstOrDefault();
                }

                if (graphTypeItem != null)
                {
                    SelectedGraph = graphTypeItem;
                }

                // With a single graph type there is nothing to switch to, so the toolbar's left
                // icon is hidden and its click becomes a no-op.
                if (GraphTypesItems.Count == 1)
                {
                    if (_parentCard?.ToolbarViewModel != null)
                    {
                        _parentCard.ToolbarViewModel.HasLeftIcon = false;
                        _parentCard.ToolbarViewModel.OnClickLeftIcon = new MvxCommand(() => { });
                    }
                }
            }
        }
        public void ClearChartData()
        {
            ClearLegendData();
            HasData = false;
        }
        private void RaiseOrientationChangedMessage()
        {
            // The message carries this view model as sender and the orientation just set.
            AppServices.MvxMessenger.Publish(new OrientationChangedMessage(this) { Orientation = Orientation });
        }
        private async Task OnSetupCommand()
        {
            // Setup opens only after a load that returned a result and with a setting present.
            if (!_canNavigateSetup || CurrentChartSetting is null)
            {
                AppServices.DebugTraceProvider.Warn("Chart Setting", "No Data");
                return;
            }
            IgnoreOrientation = true;
            // Subscribes only when no token is held, so repeated taps do not stack handlers.
            if (_localSetupToken is null)
            {
                _localSetupToken = AppServices.MvxMessenger.SubscribeOnMainThread<RefreshMessage>(s => { SetLocalSetup(s); });
            }

            // SetLocalSetup reads the setting back from this same slot when the setup screen
            // reports back.
            AppServices.AppRepository.CurrentChartSetting = CurrentChartSetting;
            NavigateToSetup = true;
            var param = new ActionEventToolbarParams
            {
                HasMenu = HasSetupMenu,
                HasSavePreferencesButton = false,
                EnforceSetupMustHaveAtLeastOneChoice = EnforceSetupMustHaveAtLeastOneChoice
            };
            // BooleanValue carries the entity's finishing flag to the setup screen.
            await AppServices.NavigationService.NavigateToView<ChartSetupViewModel,  InitParamsWithType<ActionEventToolbarParams>>(new InitParamsWithType<ActionEventToolbarParams>() { BooleanValue = _parentCard.IsFinishingEntity, Paramater = param});
        }

        private void RemoveSetupModelMessage()
        {
            // Unsubscribes only when a token is held and the messenger still has subscribers. The
            // token is then cleared, so the next OnSetupCommand subscribes anew.
            if (AppServices.MvxMessenger.HasSubscriptionsFor<RefreshMessage>() && _localSetupToken != null)
            {
                AppServices.MvxMessenger.Unsubscribe<RefreshMessage>(_localSetupToken);
                _localSetupToken = null;
            }
        }
    }
}
