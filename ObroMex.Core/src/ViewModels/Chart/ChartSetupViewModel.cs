/*
 * Drives the chart setup screen: it lists the current chart's series as selectable rows and
 * applies, saves, restores or cancels the user's choices. Initialize reads the navigation flags,
 * takes the repository's current chart setting, awaits its Copy, then builds the optional menu,
 * the title and the rows. Every exit path (save, restore, apply, cancel) goes through
 * RaiseLocalSetupModelMessage, which saves expected-calving settings first when the model is of
 * that type and then publishes a RefreshMessage. Save and restore then also close the screen
 * through OnSave. The chart setting object is shared between all of these methods, so edits made
 * on the rows change it directly.
 */
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Chart.ExpectedCalving;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.ViewModels.Setup;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Infra.ExtensionMethods;
namespace ObroMex.Core.ViewModels.Chart
{
    public class ChartSetupViewModel : BaseSetupViewModel<InitParamsWithType<ActionEventToolbarParams>>
    {

        private ObservableCollection<SetupMenu> _menu;
        public ObservableCollection<SetupMenu> Menu
        {
            get => _menu;
            set => _menu = value;
        }

        public bool IsFinishingEntity { get; set; }
        public bool EnforceSetupMustHaveAtLeastOneChoice { get; set; }

        public string MenuTitle
        {
            get
            {
                return TextSource["CowChartSetupView_MoreActions"];
            }
        }

        private bool _closeMenu;
        public bool CloseMenu
        {
            get => _closeMenu;
            set
            {
                _closeMenu = value;
                RaisePropertyChanged(() => CloseMenu);
            }
        }

        /// <summary>
        /// Set once in Initialize from AppRepository.CurrentChartSetting; every command assumes
        /// Initialize has already run.
        /// </summary>
        private IChartSettingViewModel<BaseSetupModel> _currentChartSetting;

        public override async Task Initialize()
        {
            await base.Initialize();

            // Without navigation parameters the flags keep their defaults, so no menu is built and
            // the one-choice rule is off.
            if (NavigationParameter != null)
            {
                IsFinishingEntity = NavigationParameter.BooleanValue;
                ToolbarWrapper.HasMenu = NavigationParameter.Paramater.HasMenu;
                ToolbarWrapper.HasSavePreferencesButton = NavigationParameter.Paramater.HasSavePreferencesButton;
                EnforceSetupMustHaveAtLeastOneChoice = NavigationParameter.Paramater.EnforceSetupMustHaveAtLeastOneChoice;
            }

            _currentChartSetting = AppServices.AppRepository.CurrentChartSetting;
            await _currentChartSetting.Copy();

            // Both entries reuse the base class's SaveCommand and ResetCommad, so tapping them
            // runs OnSaveCommad or OnResetCommad below.
            if (ToolbarWrapper.HasMenu)
            {
                Menu = new ObservableCollection<SetupMenu>()
                {
                    new SetupMenu()
                    {
                        Color = "#01646E",
                        Title = TextSource["CowChartSetupView_SaveSetup"],
                        IconName = "save",
                        Command = SaveCommand
                    },
                    new SetupMenu()
                    {
                        Color = "#01646E",
                        Title = TextSource["CowChartSetupView_RestoreDefault"],
                        IconName = "restore",
                        Command = ResetCommad
                    }
                };
            }

            // Graph types without a case here, such as FinishingGroupDailyHeatStressGraph, leave
            // Title at whatever value it already had.
            switch (_currentChartSetting.ChartGraphType)
            {
                case ObroMex.Core.Models.Chart.Enums.GraphType.RepoductionGraph:
                    Title = TextSource["CowChartSetupView_HeatTitle"];
                    break;
                case ObroMex.Core.Models.Chart.Enums.GraphType.HealthGraph:
                case ObroMex.Core.Models.Chart.Enums.GraphType.FinishingHealthGraph:
                    Title = TextSource["CowChartSetupView_HealthTitle"];
                    break;
                case ObroMex.Core.Models.Chart.Enums.GraphType.GroupHeatStressGraph:
                    Title = TextSource["CowChartSetupView_GroupHeatStressTitle"];
                    break;
                case ObroMex.Core.Models.Chart.Enums.GraphType.GroupDailyHeatStressGraph:
                case ObroMex.Core.Models.Chart.Enums.GraphType.BranchHeatStressGraph:
                    Title = TextSource["CowChartSetupView_DailyHeatStressTitle"];
                    break;
                case ObroMex.Core.Models.Chart.Enums.GraphType.ExpectedCalving:
                    Title = TextSource["ExpectedCalvingChartSetupView_SeriesTitle"];
                    break;
            }

            ToolbarWrapper.Title = Title;
            MainSectionText = TextSource["CowChartSetupView_SeriesTitle"];

            // Aux list - MainRowsInfo can not have null items
            var seriesInfo = _currentChartSetting?.GetSeriesInfoWrapper()
                ?.Where(item => item.IsVisible)?.ToList();
            if (seriesInfo is null) { seriesInfo = new List<SetupInfoWrapper>(); }

            // Each row gets a callback to UpdateSelectableItems, so the lock on the last selected
            // row is rechecked whenever a row's selection is refreshed.
            if (EnforceSetupMustHaveAtLeastOneChoice)
            {
                seriesInfo.ForEach(i =>
                {
                    i.RefreshSelectedState = UpdateSelectableItems;
                });
            }

            MainRowsInfo = new ObservableCollection<SetupInfoWrapper>(seriesInfo);
        }

        /// <summary>
        /// Restores the server defaults for this graph type, loads them into the shared setting and
        /// then closes the screen as a save would. Any exception is logged and not rethrown, and
        /// the finally block always clears IsLoading.
        /// </summary>
        protected override async Task OnResetCommad()
        {
            try
            {
                IsLoading = true;
                AppServices.AnalyticBizModelProvider.TrackEvent(_currentChartSetting.ChartGraphType.ToString(), "restore", IsFinishingEntity);
                var r = await AppServices.DataService.ResetSetupAsObject(_currentChartSetting.ChartGraphType);
                // When the response or its Data is null, the current values stay in place but
                // OnSave still runs and closes the screen.
                if (r != null && r.Data != null)
                {
                    _currentChartSetting.SetData(r.Data.ToString());
                }
                await OnSave();
                CloseMenu = true;
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// The screen closes only when SetSetup succeeds and reports zero failures. When HasError
        /// is set, the user sees an error and the method returns before tracking or setting
        /// CloseMenu. There is no catch here, so exceptions propagate after IsLoading is cleared.
        /// </summary>
        protected override async Task OnSaveCommad()
        {
            try
            {
                await base.OnSaveCommad();

                IsLoading = true;

                var result = await AppServices.DataService.SetSetup(_currentChartSetting.ChartGraphType,
                                                                    _currentChartSetting.ProtectedSetupModel);
                if (result.HasError)
                {
                    AppServices.NotifyUserProvider.ShowError(TextSource["General_Failed"],
                                                             TextSource["General_InternalServerError"]);
                    return;
                }
                // A null Data or any failure keeps the screen open, but the menu still closes and
                // the save is still tracked.
                if (result.Data != null)
                {
                    if (result.Data.Failures.Count == 0)
                    {
                        await OnSave();
                    }
                }
                AppServices.AnalyticBizModelProvider.TrackEvent(_currentChartSetting.ChartGraphType.ToString(),
                                                                "save",
                                                                IsFinishingEntity);
                CloseMenu = true;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// The refresh flag is forced to false, so the selection screen is told not to reload even
        /// though the model has been reset.
        /// </summary>
        protected override async Task OnCancel()
        {
            ///Desfazendo as alterações no model
            _currentChartSetting.ResetToOriginal();
            AppServices.AnalyticBizModelProvider.TrackEvent(_currentChartSetting.ChartGraphType.ToString(),
                                                            "cancel",
                                                            IsFinishingEntity);
            ///Avisa a tela de seleção que o setup foi cancelado... Pode haver datachange, pois não podemos confiar apenas no callback do AppRepository
            await RaiseLocalSetupModelMessage(false);
            await base.OnCancel();
        }

        /// <summary>
        /// With no argument, DidDataChange decides whether listeners reload.
        /// </summary>
        protected override async Task OnApplyWithoutSavingCommand()
        {
            AppServices.AnalyticBizModelProvider.TrackEvent(_currentChartSetting.ChartGraphType.ToString(),
                                                            "apply",
                                                            IsFinishingEntity);
            ///Avisa o ChartSelection que o setup foi alterado... e é pra recarregar o DataChenged é null
            await RaiseLocalSetupModelMessage();
            await base.OnApplyWithoutSavingCommand();
        }

        /// <summary>
        /// Stops the user from clearing every series. Example: with rows A and B selected,
        /// deselecting B leaves one selected row, so A gets CanBeSelected false. Selecting B again
        /// makes the count two, and every row is unlocked. A count of zero also unlocks every row.
        /// </summary>
        private void UpdateSelectableItems()
        {
            var itensSelected = MainRowsInfo.Where(i => i.IsSelected).ToList();
            if (itensSelected.Count == 1)
            {
                itensSelected[0].CanBeSelected = false;
            }
            else
            {
                MainRowsInfo.ForEach(i =>
                {
                    i.CanBeSelected = true;
                });
            }
        }

        /// <summary>
        /// A null argument means "refresh only if the data changed". An expected-calving model is
        /// saved and awaited before the message goes out, so listeners see the saved state.
        /// </summary>
        private async Task RaiseLocalSetupModelMessage(bool? needRefresh = null)
        {
            if (!needRefresh.HasValue)
            {
                needRefresh = _currentChartSetting.DidDataChange();
            }
            if (_currentChartSetting?.ProtectedSetupModel != null)
            {
                if (_currentChartSetting.ProtectedSetupModel is ExpectedCalvingSetup ec)
                {
                    await SaveSetupForExpectedCalving(ec);
                }
            }
            AppServices.MvxMessenger.Publish(new RefreshMessage(this, needRefresh.Value));
        }

        /// <summary>
        /// The order matters: listeners are notified before the keyboard is hidden and this view
        /// model is closed.
        /// </summary>
        private async Task OnSave()
        {
            await RaiseLocalSetupModelMessage();
            AppServices.ApplicationProvider.HideKeyBoard();
            await AppServices.NavigationService.CloseViewModel<InitParamsWithType<ActionEventToolbarParams>>(this);
        }

        /// <summary>
        /// Runs on the thread pool. BredSetup and PregnantSetup selections are copied into the Bred
        /// and Pregnant flags before sending. Errors are shown to the user and exceptions are
        /// logged rather than thrown, so the caller's refresh message is still published.
        /// </summary>
        private Task SaveSetupForExpectedCalving(ExpectedCalvingSetup model)
        {
            return Task.Run(async () =>
            {
                try
                {
                    IsLoading = true;

                    model.Bred = model.BredSetup.IsSelected;
                    model.Pregnant = model.PregnantSetup.IsSelected;

                    var r = await AppServices.DataService.SaveExpectedCalvingChartSetup(model);
                    if (r.HasError)
                    {
                        AppServices.NotifyUserProvider.ShowError(TextSource["General_Failed"],
                                                                 TextSource["General_InternalServerError"]);
                    }
                }
                catch (Exception e)
                {
                    AppServices.LogService.HandleException(e);
                }
                finally
                {
                    IsLoading = false;
                }
            });
        }
    }
}
