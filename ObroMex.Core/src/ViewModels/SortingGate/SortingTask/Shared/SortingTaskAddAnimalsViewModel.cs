/*
 * Keeps a sorting task's list of animal IDs in step with the parent view model's
 * SortingTaskModel.Animals, and offers an autocomplete of animal search entities from which new
 * IDs can be picked. SetAnimals fills the display list from the model and then builds the
 * autocomplete. Picking a suggestion appends to both lists, while RemoveAnimalCommand and Clear
 * take items out of both; each of these three recomputes HasAnimalItems and calls the parent's
 * ValidateSave. The autocomplete is rebuilt whenever the cache service raises
 * SearchEntitiesChanged, which is subscribed in the constructor and unsubscribed in OnDestroy.
 */
using System.Collections.Generic;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.SortingGate.Wrappers;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public class SortingTaskAddAnimalsViewModel : BaseViewModel<InitParams>,
        ISortingTaskAddAnimalsViewModel
    {
        /// <summary>
        /// Parent whose SortingTaskModel.Animals is the stored list of animal IDs; every edit here
        /// writes to that list and then calls the parent's ValidateSave.
        /// </summary>
        private readonly ISortingTaskViewModel _sortingTaskViewModel;

        /// <summary>
        /// Set false before and true after each list edit, so observers get a false-to-true change
        /// only once the edit is complete.
        /// </summary>
        private bool _needToRefreshAnimalItems;
        private AutoCompleteSearchModel<SearchEntity> _animalIdAutoCompleteSearchModel;
        /// <summary>
        /// Display list; each wrapper holds an AnimalItem and a reference back to this view model.
        /// </summary>
        private ObservableCollection<AnimalItemWrapper<SortingTaskAddAnimalsViewModel>> _animalIdsItems;
        private bool _hasAnimalItems;


        public bool NeedToRefreshAnimalItems
        {
            get => _needToRefreshAnimalItems;
            set => SetProperty(ref _needToRefreshAnimalItems, value);
        }
        public AutoCompleteSearchModel<SearchEntity> AnimalIdAutoCompleteSearchModel
        {
            get => _animalIdAutoCompleteSearchModel;
            set => SetProperty(ref _animalIdAutoCompleteSearchModel, value);
        }

        public ObservableCollection<AnimalItemWrapper<SortingTaskAddAnimalsViewModel>> AnimalIdsItems
        {
            get => _animalIdsItems;
            set => SetProperty(ref _animalIdsItems, value);
        }

        public bool HasAnimalItems
        {
            get => _hasAnimalItems;
            set => SetProperty(ref _hasAnimalItems, value);
        }

        public SortingTaskAddAnimalsViewModel(ISortingTaskViewModel sortingTaskViewModel)
        {
            _sortingTaskViewModel = sortingTaskViewModel;
            // Created here so SetAnimals and the selection handler can add to it without a null
            // check.
            AnimalIdsItems = new ObservableCollection<AnimalItemWrapper<SortingTaskAddAnimalsViewModel>>();
            // Pairs with the unsubscribe in OnDestroy; while subscribed, the cache service's event
            // holds a reference to this instance.
            AppServices.CacheService.SearchEntitiesChanged += SearchEntitiesChanged;


        }
        /// <summary>
        /// Items are appended, not replaced, and delete is disabled on each item when IsPastShift
        /// is set; if SortingTaskModel or its Animals is null, the list is left as is and the
        /// autocomplete is still loaded.
        /// </summary>
        public async Task SetAnimals()
        {
            NeedToRefreshAnimalItems = false;
            if (_sortingTaskViewModel.SortingTaskModel?.Animals != null)
            {

                foreach (var animal in _sortingTaskViewModel.SortingTaskModel.Animals)
                {
                    this.AnimalIdsItems.Add(new AnimalItemWrapper<SortingTaskAddAnimalsViewModel>(new AnimalItem()
                    {
                        AnimalId = animal,
                        EnableDelete = !_sortingTaskViewModel.SortingTaskModel.IsPastShift
                    }, this));
                }

            }

            // For example, three IDs in the model give Count 3, so HasAnimalItems is true.
            HasAnimalItems = AnimalIdsItems.Count > 0;

            NeedToRefreshAnimalItems = true;
            await InitAnimalIdAutoCompleteSearchModel();
        }

        private async void SearchEntitiesChanged()
        {
            await InitAnimalIdAutoCompleteSearchModel();
        }

        /// <summary>
        /// On an error or no data nothing changes and the existing autocomplete stays; otherwise
        /// only IsAnimal entities are kept and a new StartWith model is built whose suggestions
        /// leave out IDs already in the task.
        /// </summary>
        private async Task InitAnimalIdAutoCompleteSearchModel()
        {
            var webResultSearchEntities = await AppServices.DataService.GetSearchEntities();
            if (!webResultSearchEntities.HasError && webResultSearchEntities.HasData)
            {
                // This list is captured by the selection handler below, so later refilters use
                // this fetched snapshot.
                var animals = webResultSearchEntities.Data?.Result?.Where(e => e.IsAnimal).Select(e => e).ToList();

                AnimalIdAutoCompleteSearchModel = new AutoCompleteSearchModel<SearchEntity>(true)
                {
                    SelectedItem = null,
                    Text = null,
                    Mode = SearchMode.StartWith,
                    SuggestionsList = GetSuggestionsListFilter(animals)
                };


                // A fresh handler is attached to each new model; a null item is ignored.
                AnimalIdAutoCompleteSearchModel.SelectedItemChanged += (item) =>
                {
                    if (item != null)
                    {
                        NeedToRefreshAnimalItems = false;
                        // The duplicate check is by EntityName against the model; an ID already
                        // present is not added again, but the box is still reset and the keyboard
                        // hidden.
                        if (!_sortingTaskViewModel.SortingTaskModel.Animals.Exists(entityName => entityName == item.Model.EntityName))
                        {
                            AnimalIdsItems.Add(new AnimalItemWrapper<SortingTaskAddAnimalsViewModel>(
                                new AnimalItem()
                                {
                                    AnimalId = item.Model.EntityName
                                }, this));

                            // The model list must match the display list, because the suggestion
                            // filter and RemoveAnimalCommand both read the model.
                            _sortingTaskViewModel.SortingTaskModel.Animals.Add(item.Model.EntityName);

                            // Refilters so the pick drops out: suggestions A, B, C and picking B
                            // leaves B in the model and A, C offered.
                            AnimalIdAutoCompleteSearchModel.SuggestionsList = GetSuggestionsListFilter(animals);

                            HasAnimalItems = AnimalIdsItems.Count > 0;

                            NeedToRefreshAnimalItems = true;

                            _sortingTaskViewModel.ValidateSave();
                        }

                        AnimalIdAutoCompleteSearchModel.Reset();

                        AppServices.ApplicationProvider.HideKeyBoard();

                    }
                };
            }
        }

        /// <summary>
        /// savedEntity holds the very instances taken from animals, so Except drops exactly those;
        /// the rest become suggestion items titled by DisplayTitle.
        /// </summary>
        private List<SelectItemModel<SearchEntity>> GetSuggestionsListFilter(IEnumerable<SearchEntity> searchEntities)
        {
            var animals = searchEntities.ToList();

            var savedEntity =
                animals.Where(s => (_sortingTaskViewModel.SortingTaskModel.Animals.Contains(s.EntityName)))
                    .ToList();

            var filteredSearch =
                animals.Except(savedEntity);

            return filteredSearch.GetSearchSuggestions(s => s.DisplayTitle);
        }

        public ICommand RemoveAnimalCommand
        {
            get
            {
                // Created on first access and cached in _removeAnimalCommand.
                _removeAnimalCommand = _removeAnimalCommand ?? new MvxCommand<AnimalItem>(animal =>
                                       {
                                           NeedToRefreshAnimalItems = false;
                                           // Drops every display item whose AnimalId equals the
                                           // removed one and assigns a new collection, so the
                                           // AnimalIdsItems property change is raised.
                                           var items = AnimalIdsItems.Where(a => a.Item.AnimalId != animal.AnimalId);

                                           AnimalIdsItems = new ObservableCollection<AnimalItemWrapper<SortingTaskAddAnimalsViewModel>>(items);
                                           // List.Remove takes out only the first matching entry
                                           // of the model list.
                                           _sortingTaskViewModel.SortingTaskModel.Animals.Remove(animal.AnimalId);
                                           // Refetches entities so the removed animal is offered
                                           // again; being async void, the rebuild can finish after
                                           // this command returns.
                                           SearchEntitiesChanged();
                                           HasAnimalItems = AnimalIdsItems.Count > 0;
                                           NeedToRefreshAnimalItems = true;

                                           _sortingTaskViewModel.ValidateSave();
                                       });
                return _removeAnimalCommand;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            AppServices.CacheService.SearchEntitiesChanged -= SearchEntitiesChanged;
        }


        /// <summary>
        /// Empties both lists, updates HasAnimalItems and asks the parent to revalidate.
        /// </summary>
        public void Clear()
        {
            NeedToRefreshAnimalItems = false;
            AnimalIdsItems.Clear();
            _sortingTaskViewModel.SortingTaskModel.Animals.Clear();
            HasAnimalItems = AnimalIdsItems.Count > 0;
            NeedToRefreshAnimalItems = true;

            _sortingTaskViewModel.ValidateSave();
        }

        /// <summary>
        /// Backing field for RemoveAnimalCommand, null until the first get.
        /// </summary>
        private ICommand _removeAnimalCommand;
    }
}
