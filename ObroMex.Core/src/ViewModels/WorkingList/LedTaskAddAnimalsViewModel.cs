/*
 * Keeps the animal list of the working list's LED task in step with an on-screen list, where
 * animals are added through an autocomplete search and removed by command. The injected view
 * model's LedTask.Animals list is shared state, and AnimalItems holds display wrappers for it;
 * adding, removing and clearing change both. Suggestions come from the data service's search
 * entities, minus animals already on the task, and are rebuilt when the cache reports changed
 * entities. NeedToRefreshAnimalItems goes false before each change and true after it. OnDestroy
 * detaches the cache subscription made in the constructor.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.SortingGate.Wrappers;
using ObroMex.Core.ViewModels.WorkingList.Interfaces;
using MvvmCross.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.WorkingList
{
    /// <summary>
    /// Add animals to a task view model
    /// </summary>
    public class LedTaskAddAnimalsViewModel : BaseViewModel<InitParams>
    {
        private readonly ILedWorkingListCreateViewModel _ledWorkingListViewModel;
        private bool _needToRefreshAnimalItems;
        private AutoCompleteSearchModel<SearchEntity> _animalsAutoCompleteSearchModel;
        private ObservableCollection<AnimalItemWrapper<LedTaskAddAnimalsViewModel>> _animalItems;
        private bool _hasAnimalItems;
        /// <summary>
        /// Builds a new instance of the LedTaskAddAnimalsViewModel class
        /// </summary>
        /// <param name="ledWorkingListViewModel">The working list view model</param>
        public LedTaskAddAnimalsViewModel(ILedWorkingListCreateViewModel ledWorkingListViewModel)
        {
            AnimalItems = new ObservableCollection<AnimalItemWrapper<LedTaskAddAnimalsViewModel>>();
            // This subscription is removed only in OnDestroy, so until then every cache change
            // rebuilds this instance's search model.
            AppServices.CacheService.SearchEntitiesChanged += SearchEntitiesChanged;
            _ledWorkingListViewModel = ledWorkingListViewModel;
        }
        /// <summary>
        /// Set a new list of animal scanned
        /// </summary>
        /// <returns>Void</returns>
        public async Task SetAnimals()
        {
            NeedToRefreshAnimalItems = false;
            // Each non-null animal already on the task gets a display wrapper, appended to
            // whatever AnimalItems already holds rather than replacing it.
            if (_ledWorkingListViewModel.LedTask != null)
                foreach (var animal in _ledWorkingListViewModel?.LedTask?.Animals)
                {
                    if (animal != null)
                        AnimalItems.Add(new AnimalItemWrapper<LedTaskAddAnimalsViewModel>(animal, this));
                }
            HasAnimalItems = AnimalItems.Any();
            NeedToRefreshAnimalItems = true;
            // The search model is built after the task's animals are known, so its suggestions
            // already leave them out.
            await InitAnimalsAutoCompleteSearchModel();
        }
        /// <summary>
        /// Search entities changed
        /// </summary>
        /// <returns>Void</returns>
        private async void SearchEntitiesChanged()
        {
            // Runs as an event handler and is also called unawaited from RemoveAnimalCommand, so
            // the rebuild finishes later and its exceptions surface on the synchronization
            // context, not to the caller.
            await InitAnimalsAutoCompleteSearchModel();
        }
        /// <summary>
        /// Initialize a autocomplete search modal
        /// </summary>
        /// <returns>Void</returns>
        private async Task InitAnimalsAutoCompleteSearchModel()
        {
            var entitiesResult = await AppServices.DataService.GetSearchEntities();

            // On an error or an empty result the previous search model stays in place.
            if (!entitiesResult.HasError && entitiesResult.HasData)
            {
                // Only entities flagged as animals feed the suggestions, and this list is captured
                // by the selection handler below to rebuild suggestions after each addition.
                var animals =
                    entitiesResult.Data?.Result?.Where(e => e.IsAnimal)
                        .Select(e => e).ToList();

                // Each call creates a fresh model with its own handler and replaces the old one
                // through the property, so bound views switch to it.
                AnimalsAutoCompleteSearchModel = new AutoCompleteSearchModel<SearchEntity>(true)
                {
                    SelectedItem = null,
                    Text = null,
                    Mode = SearchMode.StartWith,
                    SuggestionsList = GetSuggestionsListFilter(animals)
                };

                AnimalsAutoCompleteSearchModel.SelectedItemChanged += item =>
                {
                    if (item != null)
                    {
                        NeedToRefreshAnimalItems = false;
                        // The selected entity's EntityName is matched against AnimalId. Selecting
                        // "X" when the task already holds AnimalId "X" skips the add, but the
                        // search box is still reset and the keyboard hidden.
                        if (!_ledWorkingListViewModel.LedTask.Animals.Exists(entityName => entityName.AnimalId == item.Model.EntityName))
                        {
                            AnimalItem result = new AnimalItem()
                            {
                                AnimalId = item.Model.EntityName,
                                EntityId = item.Model.EntityId
                            };
                            AnimalItems.Add(new AnimalItemWrapper<LedTaskAddAnimalsViewModel>(result, this));
                            // The new item goes into both the display list and the shared task
                            // list. ValidateSave then lets the parent re-check whether saving is
                            // allowed.
                            _ledWorkingListViewModel.LedTask.Animals.Add(result);
                            // The suggestions are rebuilt from the captured list, so the animal
                            // just added no longer appears.
                            AnimalsAutoCompleteSearchModel.SuggestionsList = GetSuggestionsListFilter(animals);
                            HasAnimalItems = AnimalItems.Count > 0;
                            NeedToRefreshAnimalItems = true;
                            _ledWorkingListViewModel.ValidateSave();
                        }
                        AnimalsAutoCompleteSearchModel.Reset();
                        AppServices.ApplicationProvider.HideKeyBoard();
                    }
                };
            }
        }
        /// <summary>
        /// Suggestion list filter
        /// </summary>
        /// <param name="searchEntities">The research entities</param>
        /// <returns>The research entities</returns>
        private List<SelectItemModel<SearchEntity>> GetSuggestionsListFilter(IEnumerable<SearchEntity> searchEntities)
        {
            // The input is materialised once because it is enumerated twice below.
            var searchEntitiesList = searchEntities.ToList();

            // For entities A, B and C with the task holding AnimalId B, the filter gives [B], and
            // Except leaves A and C, titled by DisplayTitle. The filtered items are instances
            // taken from the same list, which is what Except removes.
            var searchEntitiesListFilter = searchEntitiesList.Where(s =>
                _ledWorkingListViewModel.LedTask.Animals.Any(itm => itm.AnimalId == s.EntityName)).ToList();

            return SearchHelper.GetSearchSuggestions(searchEntitiesList.Except(searchEntitiesListFilter), s => s.DisplayTitle);
        }
        /// <summary>
        /// Need to refresh animal items list
        /// </summary>
        public bool NeedToRefreshAnimalItems
        {
            // Views can watch the change from false to true to learn that a batch of list changes
            // has finished.
            get => _needToRefreshAnimalItems;
            set => SetProperty(ref _needToRefreshAnimalItems, value);
        }
        /// <summary>
        /// Autocomplete search model for animals
        /// </summary>
        public AutoCompleteSearchModel<SearchEntity> AnimalsAutoCompleteSearchModel
        {
            get => _animalsAutoCompleteSearchModel;
            set => SetProperty(ref _animalsAutoCompleteSearchModel, value);
        }
        /// <summary>
        /// Animal item list
        /// </summary>
        public ObservableCollection<AnimalItemWrapper<LedTaskAddAnimalsViewModel>> AnimalItems
        {
            get => _animalItems;
            set => SetProperty(ref _animalItems, value);
        }
        /// <summary>
        /// Indicate if there are animal items
        /// </summary>
        public bool HasAnimalItems
        {
            get => _hasAnimalItems;
            set => SetProperty(ref _hasAnimalItems, value);
        }

        private ICommand _removeAnimalCommand;

        /// <inheritdoc cref="RemoveAnimalCommand" />
        public ICommand RemoveAnimalCommand
        {
            get
            {
                // The command is created on first access and then reused.
                _removeAnimalCommand = _removeAnimalCommand ?? new MvxCommand<AnimalItem>(animal =>
                {
                    NeedToRefreshAnimalItems = false;
                    // A new collection is built instead of removing in place, so the setter raises
                    // a change for the whole list. Every wrapper with that AnimalId is dropped.
                    var subAnimalItem = AnimalItems.Where(a => a.Item.AnimalId != animal.AnimalId);
                    AnimalItems = new ObservableCollection<AnimalItemWrapper<LedTaskAddAnimalsViewModel>>(subAnimalItem);
                    // Only the first task entry with a matching AnimalId is removed.
                    _ledWorkingListViewModel.LedTask.Animals.Remove(_ledWorkingListViewModel.LedTask.Animals.FirstOrDefault(anml => anml.AnimalId == animal.AnimalId));
                    // The search model is rebuilt so the removed animal returns to the
                    // suggestions. The call is not awaited, so the lines after it run before the
                    // rebuild completes.
                    SearchEntitiesChanged();
                    HasAnimalItems = AnimalItems.Any();
                    NeedToRefreshAnimalItems = true;
                    _ledWorkingListViewModel.ValidateSave();
                });
                return _removeAnimalCommand;
            }
        }
        
        /// <inheritdoc cref="OnDestroy" />
        public override void OnDestroy()
        {
            base.OnDestroy();
            // Pairs with the subscription in the constructor.
            AppServices.CacheService.SearchEntitiesChanged -= SearchEntitiesChanged;
        }
        /// <summary>
        /// Clear the animal list
        /// </summary>
        public void Clear()
        {
            NeedToRefreshAnimalItems = false;
            // Both lists are emptied in place, so the bound AnimalItems instance stays the same.
            AnimalItems.Clear();
            _ledWorkingListViewModel.LedTask.Animals.Clear();
            NeedToRefreshAnimalItems = true;
        }
    }
}
