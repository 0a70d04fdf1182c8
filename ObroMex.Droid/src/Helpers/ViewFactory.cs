/*
 * Maps a chart type or a dialog view model to the Android view that displays it. CreateGraphView
 * switches on the GraphType value and returns a new chart view with the given view model as its
 * DataContext. CreateaDialogView is an extension on IDialogViewModel that matches the view model's
 * runtime type and returns a new dialog fragment holding it as its ViewModel. The two methods
 * share no state and create a new view on every call. When no case matches, each logs through the
 * ILogService resolved from AppServices and returns null, so callers must check the result.
 */
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.ViewModels.General;
using ObroMex.Core.ViewModels.LedLightning.Reports;
using ObroMex.Core.ViewModels.Reports.Dialogs;
using ObroMex.Core.ViewModels.SortingGate.SortingReport;
using ObroMex.Core.ViewModels.SortingGate.SortingScheduler;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using ObroMex.Core.ViewModels.WorkingList;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Droid.Views.Frags.Charts;
using ObroMex.Droid.Views.Frags.Charts.BranchCharts;
using ObroMex.Droid.Views.Frags.Charts.CowCharts;
using ObroMex.Droid.Views.Frags.Charts.GroupCharts;
using ObroMex.Droid.Views.Frags.Reports.ExpectedCalving.Chart;
using ObroMex.Core.Infra;
using ObroMex.Droid.CustomControls.Dialogs;
using ObroMex.Droid.CustomControls.Dialogs.BreedingWindow;
using ObroMex.Droid.CustomControls.Dialogs.LedLightning;
using ObroMex.Droid.CustomControls.Dialogs.SortingGate;
using ObroMex.Droid.CustomControls.Dialogs.Wand;
using ObroMex.Droid.CustomControls.Dialogs.WorkingList;

namespace ObroMex.Droid.Helpers
{
    public static class ViewFactory
    {
        /// <summary>
        /// The view model is neither constrained nor checked. It is assigned to DataContext as
        /// given, so a view model that does not fit the chosen chart only shows up as a problem
        /// when the view binds.
        /// </summary>
        public static BaseChartView CreateGraphView<TViewModel>(GraphType graphType, TViewModel vm)
        {
            switch (graphType)
            {
                // Case names are used exactly as the enum declares them; RepoductionGraph, for
                // example, selects HeatChartView.
                case GraphType.RepoductionGraph:
                    return new HeatChartView { DataContext = vm };
                case GraphType.HealthGraph:
                    return new HealthChartView { DataContext = vm };
                case GraphType.FinishingHealthGraph:
                    return new HealthFinishingChartView { DataContext = vm };
                case GraphType.ActivityGraph:
                    return new RoutineActivityView { DataContext = vm };
                case GraphType.RuminationGraph:
                    return new RoutineRuminationView { DataContext = vm };
                case GraphType.GroupConsistencyGraph:
                    return new RuminationConsistencyView { DataContext = vm };
                case GraphType.GroupHeatStressGraph:
                    return new RoutineHeatStressView { DataContext = vm };
                case GraphType.GroupDailyHeatStressGraph:
                    return new DailyHeatstressView { DataContext = vm };
                case GraphType.FinishingGroupConsistencyGraph:
                    return new FinishingGroupConsistencyView { DataContext = vm };
                case GraphType.FinishingGroupDailyHeatStressGraph:
                    return new FinishingDailyHeatstressView { DataContext = vm };
                case GraphType.BranchHeatStressGraph:
                    return new BranchRoutineHeatStressView { DataContext = vm };
                case GraphType.BranchConsistencyGraph:
                    return new BranchRuminationConsistencyView { DataContext = vm };
                case GraphType.ExpectedCalving:
                    return new ExpectedCalvingChartInnerView { DataContext = vm };
                // Any GraphType value without a case ends up here. The logged message names that
                // value, and the caller gets null rather than an exception.
                default:
                    AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak($"Missing Create Graph View For {graphType}");
                    return null;
            }
        }

        /// <summary>
        /// A switch on type patterns takes the first case whose type the runtime object is or
        /// derives from. A view model type that inherits from another listed type must therefore
        /// sit above it to get its own dialog. A null argument matches no type pattern, so it falls
        /// through to the default branch.
        /// </summary>
        public static MvvmCross.Droid.Support.V4.MvxDialogFragment CreateaDialogView(this IDialogViewModel dialogViewModel)
        {
            switch (dialogViewModel)
            {
                case YesNoDialogViewModel _:
                    // Each as-cast repeats the type the case has already matched, so it cannot
                    // yield null here.
                    return new YesNoDialog() { ViewModel = dialogViewModel as YesNoDialogViewModel };
                case ConfirmationDialogViewModel _:
                    return new ConfirmationDialog() { ViewModel = dialogViewModel as ConfirmationDialogViewModel };
                case ShiftDialogViewModel _:
                    return new ShiftDialog() { ViewModel = dialogViewModel as ShiftDialogViewModel };
                case AnimalDialogViewModel _:
                    return new AnimalDialog { ViewModel = dialogViewModel as AnimalDialogViewModel };

                case BreedingWindowDialogViewModel _:
                    return new BreedingWindowDialogView { ViewModel = dialogViewModel as BreedingWindowDialogViewModel };

                // Only this closed generic type matches. The same view model built over any other
                // type argument goes to the default branch.
                case WorkingListAddAnimalsViewModel<WorkingListCreateViewModel> _:
                    return new WorkingListAddAnimalsDialog { ViewModel = dialogViewModel as WorkingListAddAnimalsViewModel<WorkingListCreateViewModel> };

                case WorkingListAddReportViewModel<WorkingListCreateViewModel> _:
                    return new WorkingListAddReportDialog { ViewModel = dialogViewModel as WorkingListAddReportViewModel<WorkingListCreateViewModel> };
                case DeleteDialogViewModel _:
                    return new DeleteDialog() { ViewModel = dialogViewModel as DeleteDialogViewModel };
                case WandErrorDialogViewModel _:
                    return new WandErrorDialog() { ViewModel = dialogViewModel as WandErrorDialogViewModel };
                case WandResumeActionViewModel _:
                    return new WandResumeDialog() { ViewModel = dialogViewModel as WandResumeActionViewModel };
                case WandActionSelectViewModel _:
                    return new WandActionSelectDialog() { ViewModel = dialogViewModel as WandActionSelectViewModel };
                case WandScanningViewModel _:
                    return new WandScanningDialog() { ViewModel = dialogViewModel as WandScanningViewModel };
                case WandResultItemDialogViewModel _:
                    return new WandResultItemDialog() { ViewModel = dialogViewModel as WandResultItemDialogViewModel };
                case WandAssignFlexTagViewModel _:
                    return new WandAssignFlexTagDialog() { ViewModel = dialogViewModel as WandAssignFlexTagViewModel };
                case WandMiniCowCardViewModel _:
                    return new WandMiniCowCardDialog() { ViewModel = dialogViewModel as WandMiniCowCardViewModel };
                case WandAssignEidTagViewModel _:
                    return new WandAssignEidTagDialog() { ViewModel = dialogViewModel as WandAssignEidTagViewModel };
                case WandUnsupportedActionViewModel _:
                    return new WandUnsupportedActionDialog() { ViewModel = dialogViewModel as WandUnsupportedActionViewModel };
                case LedMiniCowCardViewModel _:
                    return new LedMiniCowCardDialog() { ViewModel = dialogViewModel as LedMiniCowCardViewModel };
                // Unlike the chart factory, this message does not include the view model's type.
                default:
                    AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak("Invalid dialog view model");
                    return null;
            }
        }
    }
}
