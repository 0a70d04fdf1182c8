/*
 * Manages the animals added to a sorting task. It offers an autocomplete search for animal ids and
 * an observable list of wrapped animal items with a remove command. Flags record whether any items
 * exist and whether they need refreshing, and there are steps to load the animals or clear them.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.SortingGate.Wrappers;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public interface ISortingTaskAddAnimalsViewModel
    {
        bool NeedToRefreshAnimalItems { get; set; }

        AutoCompleteSearchModel<SearchEntity> AnimalIdAutoCompleteSearchModel { get; set; }

        ObservableCollection<AnimalItemWrapper<SortingTaskAddAnimalsViewModel>> AnimalIdsItems { get; set; }

        bool HasAnimalItems { get; set; }

        ICommand RemoveAnimalCommand { get; }

        Task SetAnimals();

        void Clear();
    }
}
