/*
 * Animal list screen that offers add-animal actions and decides whether adding is allowed. The
 * constructor builds the action list once: it adds a male entry for beef farms or young-stock
 * plans and always adds a female entry. Opening the list either runs the only action directly or
 * toggles the action popup. Choosing an action closes the popup and awaits that action, which
 * marks the list for refresh, sends analytics and navigates to the add-animal screen with the
 * entity type and the finishing flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.ViewModels.AddEntity.Animal;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.AnimalList
{
    public class AnimalListViewModel : BaseReportListViewModel
    {
        private List<EventActionModel> _animalActionList;
        private ICommand _openActionListCommand;
        private ICommand _selectedActionCommand;

        public override ReportListType ReportListType => ReportListType.AnimalList;

        /// <summary>
        /// When true, open requests are ignored. OnOpenActionListCommand sets it whenever it
        /// toggles the popup.
        /// </summary>
        public bool IgnoreOpenActionList { get; set; }

        public List<EventActionModel> AnimalActionList
        {
            get => _animalActionList;
            set => SetProperty(ref _animalActionList, value);
        }

        public AnimalListViewModel()
        {
            var actionList = new List<EventActionModel>();
            var isBeef = AppServices.LoginService.FarmModePlan == FarmMode.Beef;
            // The male entry is offered on beef farms, or on any farm whose young-stock bundle is
            // the young-stock plan.
            if (isBeef || AppServices.LoginService.LoginData.BizModeParameters.YoungStockApplicationBundle == Models.System.BizModel.ApplicationPlan.YoungStock)
            {
                // The add screen tells beef from dairy by the farm mode; the lambda sends a male.
                var entityType = EntityTypes.Male;
                actionList.Add(new EventActionModel
                {
                    EventAction = async () => await AddAnimal(entityType),
                    IconName = "male",
                    EventName = TextSource["AddMale"]
                });
            }

            actionList.Add(new EventActionModel
            {
                EventAction = async () => await AddAnimal(EntityTypes.Cow),
                IconName = "cow",
                EventName = TextSource["AddFemale"]
            });

            AnimalActionList = actionList;
        }

        /// <summary>
        /// View-only users can never add. Outside finishing, AddCow from the third-party login
        /// settings decides when those settings exist; otherwise adding is allowed.
        /// </summary>
        public override void SetIfCanAddEntity()
        {
            if (IsViewOnlyUser)
                CanAddEntity = false;
            else if (CurrentItem != ApplicationPackage.Finishing && AppServices.LoginService.LoginData != null && AppServices.LoginService.LoginData.ThirdPartyParameters != null)
                CanAddEntity = AppServices.LoginService.LoginData.ThirdPartyParameters.AddCow;
            else
                CanAddEntity = true;
        }

        public ICommand OpenActionListCommand
        {
            get
            {
                _openActionListCommand = _openActionListCommand ?? new MvxCommand(OnOpenActionListCommand);
                return _openActionListCommand;
            }
        }

        private void OnOpenActionListCommand()
        {
            if (IgnoreOpenActionList)
                return;

            // With a single action, as on a farm neither in beef mode nor on the young-stock plan,
            // the popup is skipped and that action runs at once.
            if (AnimalActionList.Count == 1)
            {
                SelectedActionCommand?.Execute(AnimalActionList?.First());
            }
            else
            {
                IgnoreOpenActionList = true;
                IsActionListOpen = !IsActionListOpen;
            }
        }

        public ICommand SelectedActionCommand
        {
            get
            {
                _selectedActionCommand = _selectedActionCommand ?? new MvxAsyncCommand<EventActionModel>(OnSelectedActionCommand);
                return _selectedActionCommand;
            }
        }

        private async Task OnSelectedActionCommand(EventActionModel actionModel)
        {
            // Closed first, so the popup is dismissed even when the action has no delegate.
            IsActionListOpen = false;

            if (actionModel.EventAction == null)
                return;
            await actionModel.EventAction.Invoke();
        }

        private Task AddAnimal(EntityTypes entityType)
        {
            var isFinishing = CurrentItem == ApplicationPackage.Finishing;
            // Marks the list for refresh before navigating away to the add screen.
            NeedToRefesh = true;
            AppServices.AnalyticBizModelProvider.TrackEvent("navitgate_to_add_cow", "go_to_add_cow", isFinishing);
            AppServices.AnalyticBizModelProvider.TrackView("new_cow", isFinishing);

            // The finishing flag comes from the current package, so the add screen opens in the
            // matching mode.
            var args = new AddEntityModelArgs(entityType, isFinishing);
            return AppServices.NavigationService.NavigateToView<AddCowViewModel, AddEntityModelArgs>(args);
        }
    }
}
