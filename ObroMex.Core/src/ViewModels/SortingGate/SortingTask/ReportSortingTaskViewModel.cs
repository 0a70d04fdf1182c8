/*
 * Editor for a report-type task. It installs the report validator and builds report-picker, title,
 * repeat and group sub view models bound to this screen. Initialize loads the task, applies
 * metadata to these sub view models and then snapshots the baseline, with IsLoading shown and
 * exceptions logged.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Validators;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask
{
    public class ReportSortingTaskViewModel : BaseSortingTaskViewModel
    {
        public ISortingTaskSelectReportViewModel SortingTaskSelectReportViewModel { get; set; }
        public ISortingTaskTitleViewModel SortingTaskTitleViewModel { get; set; }

        #region Repeat every

        public ISortingTaskRepeatEveryViewModel SortingTaskRepeatEveryViewModel { get; set; }

        #endregion

        #region AddGroups

        public ISortingTaskAddGroupsViewModel SortingTaskAddGroupsViewModel { get; set; }

        #endregion

        public ReportSortingTaskViewModel()
        {
            SortingTaskSelectReportViewModel = new SortingTaskSelectReportViewModel(this);
            SortingTaskTitleViewModel = new SortingTaskTitleViewModel(this);
            SortingTaskRepeatEveryViewModel = new SortingTaskRepeatEveryViewModel(this);
            // Replaces the base validator that the base constructor set.
            SortingTaskValidator = new SortingTaskReportValidator();
            SortingTaskAddGroupsViewModel = new SortingTaskAddGroupsViewModel(this);
        }

        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;
                await base.Initialize();
                await SetMetaData();
                // Runs after SetMetaData so the baseline reflects the model once metadata setup is
                // done.
                await CloneOriginalEntity();
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public override async Task SetMetaData()
        {
            // The base call sets SortingGateMetadata, which the following lines read.
            await base.SetMetaData();
            SortingTaskSelectReportViewModel.SetReports(SortingGateMetadata?.Reports);
            // The report list has to be filled by SetReports before SetReport selects from it.
            SortingTaskSelectReportViewModel.SetReport();
            SortingTaskTitleViewModel.SetTitle();
            SortingTaskRepeatEveryViewModel.SetRepeatEveryMetaData(SortingGateMetadata?.Shifts);
            // When the loaded task already repeats, DisableRepetitions becomes true; otherwise it
            // becomes false.
            SortingTaskRepeatEveryViewModel.DisableRepetitions = SortingTaskRepeatEveryViewModel.WithRepetitions;
            await SortingTaskAddGroupsViewModel.SetGroups();
            // Group texts are set for the Report type after the groups are loaded.
            SortingTaskAddGroupsViewModel.SetTexts(SchedulerTaskType.Report);
        }
        
        public override void ValidateSave()
        {
            IsSaveCommandEnabeld = SortingTaskValidator.IsValidate(SortingTaskModel, OriginalSortingTaskModel);
        }
    }
}
