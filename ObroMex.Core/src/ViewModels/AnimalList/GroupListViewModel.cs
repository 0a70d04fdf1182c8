/*
 * Group list screen with two commands. One marks the list for refresh, sends analytics and opens
 * the create-group form with the current finishing flag. The other opens the group notes and
 * passes IsFinishingEntity. The rules for who may add match the animal list but read AddGroup.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.ViewModels.AddEntity.Group;
using ObroMex.Core.ViewModels.Cards.GroupCard.Notes;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.AnimalList
{
    public class GroupListViewModel : BaseReportListViewModel
    {
        private ICommand _addGroupCommand;
        private ICommand _navigateToNotesCommand;

        public override ReportListType ReportListType => ReportListType.GroupList;

        /// <summary>
        /// View-only users never add. Outside finishing, AddGroup from the third-party login
        /// settings decides when those settings exist; otherwise adding is allowed.
        /// </summary>
        public override void SetIfCanAddEntity()
        {
            var loginService = AppServices.LoginService;
            if (IsViewOnlyUser)
                CanAddEntity = false;
            else if (CurrentItem != ApplicationPackage.Finishing && loginService.LoginData != null && loginService.LoginData.ThirdPartyParameters != null)
                CanAddEntity = loginService.LoginData.ThirdPartyParameters.AddGroup;
            else
                CanAddEntity = true;
        }

        public ICommand AddGroupCommand
        {
            get
            {
                _addGroupCommand = _addGroupCommand ?? new MvxAsyncCommand(OnCreateGroup);
                return _addGroupCommand;
            }
        }

        public ICommand NavigateToNotesCommand
        {
            get
            {
                _navigateToNotesCommand = _navigateToNotesCommand ?? new MvxAsyncCommand(async () =>
                {
                    // The notes screen receives the finishing flag through the generic
                    // BooleanValue field.
                    var args = new InitParams
                    {
                        BooleanValue = IsFinishingEntity
                    };
                    await AppServices.NavigationService.NavigateToView<NotesListViewModel, InitParams>(args);
                });
                return _navigateToNotesCommand;
            }
        }

        private Task OnCreateGroup()
        {
            // This flag is derived from the current package, while the notes command uses
            // IsFinishingEntity.
            var isFinishing = CurrentItem == ApplicationPackage.Finishing;
            NeedToRefesh = true;
            AppServices.AnalyticBizModelProvider.TrackEvent("navitgate_to_add_group", "go_to_add_group", isFinishing);
            AppServices.AnalyticBizModelProvider.TrackView("new_group", isFinishing);
            // These args become the navigation parameter of CreateGroupViewModel, where the
            // finishing flag picks between the breeding form and the finishing form.
            var args = new AddEntityModelArgs(EntityTypes.Group, isFinishing);
            return AppServices.NavigationService.NavigateToView<CreateGroupViewModel, AddEntityModelArgs>(args);
        }
    }
}
