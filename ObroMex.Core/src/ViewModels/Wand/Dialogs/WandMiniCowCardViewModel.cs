/*
 * A small card dialog for one working-list animal. It shows the animal name as the title and an
 * icon chosen from the lactation status, and it can navigate to the full cow card for that animal.
 */
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.ViewModels.Cards.CowCard;

namespace ObroMex.Core.ViewModels.Wand.Dialogs
{
    public class WandMiniCowCardViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        private string _iconName;
        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        private WorkingListAnimalData _animalData;
        public WorkingListAnimalData AnimalData
        {
            get => _animalData;
            set => SetProperty(ref _animalData, value);
        }

        public WandMiniCowCardViewModel(WorkingListAnimalData animalData)
        {
            // The backing field is assigned directly, so no property-change notification is raised
            // during construction.
            _animalData = animalData;
            IconName = ReportHelper.GetLactationStatus(animalData.Status);
            Title = animalData.AnimalName;
        }

        public async Task OnGoToAnimalCard()
        {
            // An AnimalId of 0 is treated as no animal, so navigation is skipped.
            if (AnimalData != null && AnimalData.AnimalId != 0)
            {
                await AppServices.NavigationService.NavigateToView<CowCardViewModel, InitParams>(
                    new InitParams {EntityId = AnimalData.AnimalId});
            }
        }
    }
}
