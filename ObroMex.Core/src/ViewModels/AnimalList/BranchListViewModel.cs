/*
 * Branch list screen that any user who is not view-only may add to. Its add command marks the list
 * for refresh, sends analytics and opens the add-branch screen with no entity type and the current
 * finishing flag.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.ViewModels.AddEntity.Branch;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.AnimalList
{
    public class BranchListViewModel : BaseReportListViewModel
    {
        private ICommand _addBranchCommand;

        public override ReportListType ReportListType => ReportListType.BranchList;

        public override void SetIfCanAddEntity() => CanAddEntity = !IsViewOnlyUser;

        public ICommand AddBranchCommand
        {
            get
            {
                _addBranchCommand = _addBranchCommand ?? new MvxAsyncCommand(OnAddBranch);
                return _addBranchCommand;
            }
        }

        private Task OnAddBranch()
        {
            var isFinishing = CurrentItem == ApplicationPackage.Finishing;
            // Marks the list for refresh before navigating away to the add screen.
            NeedToRefesh = true;
            AppServices.AnalyticBizModelProvider.TrackEvent("navitgate_to_add_group", "go_to_add_branch", isFinishing);
            AppServices.AnalyticBizModelProvider.TrackView("new_branch", isFinishing);
            var args = new AddEntityModelArgs(EntityTypes.None, isFinishing);
            return AppServices.NavigationService.NavigateToView<AddBranchViewModel, AddEntityModelArgs>(args);
        }
    }
}
