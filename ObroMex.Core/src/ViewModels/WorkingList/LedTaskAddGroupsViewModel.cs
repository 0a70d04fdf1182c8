/*
 * Keeps the list of groups attached to the shared LED task in step with an autocomplete picker.
 * SetGroups shows the task's existing groups and then builds the picker. Choosing a suggestion
 * adds a group to both the displayed list and the task, and RemoveGroupCommand takes it out of
 * both. The task object owned by the create view model is the shared state, and each add or remove
 * ends with its ValidateSave call. Cache change notifications rebuild the picker from freshly
 * fetched entities until OnDestroy unsubscribes.
 */
using MvvmCross.Commands;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.Wrappers;
using ObroMex.Core.ViewModels.WorkingList.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.WorkingList
{
    public class LedTaskAddGroupsViewModel : BaseViewModel<InitParams>
    {
        private readonly ILedWorkingListCreateViewModel _ledWorkingListViewModel;
        private bool _needToRefreshAnimalItems;
        private AutoCompleteSearchModel<SearchEntity> _groupsAutoCompleteSearchModel;
        private ObservableCollection<GroupItemWrapper<LedTaskAddGroupsViewModel>> _groupsItems;
        private bool _hasAnimalItems;
        private ICommand _removeGroupCommand;

        /// <summary>
        /// Each mutation below sets this false before touching the collections and true afterwards,
        /// so a change to true marks a finished update.
        /// </summary>
        public bool NeedToRefreshAnimalItems
        {
            get { return _needToRefreshAnimalItems; }
            set { SetProperty(ref _needToRefreshAnimalItems, value); }
        }

        public AutoCompleteSearchModel<SearchEntity> GroupsAutoCompleteSearchModel
        {
            get => _groupsAutoCompleteSearchModel;
            set
            {
                SetProperty(ref _groupsAutoCompleteSearchModel, value);
            }
        }

        public ObservableCollection<GroupItemWrapper<LedTaskAddGroupsViewModel>> GroupsItems
        {
            get => _groupsItems;
            set => SetProperty(ref _groupsItems, value);
        }

        /// <summary>
        /// True whenever at least one group wrapper is displayed, and recomputed after each add or
        /// remove.
        /// </summary>
        public bool HasAnimalItems
        {
            get => _hasAnimalItems;
            set => SetProperty(ref _hasAnimalItems, value);
        }

        public LedTaskAddGroupsViewModel(ILedWorkingListCreateViewModel ledWorkingListViewModel)
        {
            GroupsItems = new ObservableCollection<GroupItemWrapper<LedTaskAddGroupsViewModel>>();
            // Each notification rebuilds the picker from a fresh fetch.
            AppServices.CacheService.SearchEntitiesChanged += SearchEntitiesChanged;
            _ledWorkingListViewModel = ledWorkingListViewModel;
        }

        /// <summary>
        /// Existing task groups are shown only when both the task and the passed list are non-null,
        /// and null entries are skipped. A null list still reaches the picker setup, which then
        /// fetches the entities itself.
        /// </summary>
        public async Task SetGroups(List<SearchEntity> groups)
        {
            NeedToRefreshAnimalItems = false;
            if (_ledWorkingListViewModel.LedTask != null && groups != null)
            {
                foreach (GroupItem group in _ledWorkingListViewModel?.LedTask?.Groups)
                {
                    if (group != null)
                    {
                        GroupsItems.Add(new GroupItemWrapper<LedTaskAddGroupsViewModel>(group, this));
                    }
                }
            }

            HasAnimalItems = GroupsItems.Any();
            NeedToRefreshAnimalItems = true;
            await InitGroupsAutoCompleteSearchModel(groups);
        }

        private async void SearchEntitiesChanged()
        {
            await InitGroupsAutoCompleteSearchModel(null);
        }

        private async Task InitGroupsAutoCompleteSearchModel(List<SearchEntity> groups)
        {
            // A null list means fetch all search entities and keep only those of the Group type.
            // If the fetch fails or returns no data, no picker is built and the previous model
            // stays in place.
            if (groups == null)
            {
                WebResult<CollectionResult<SearchEntity>> response = await AppServices.DataService.GetSearchEntities();
                if (response.SucessWithData)
                {
                    groups = response.Data?.Result?
                        .Where(e => e.EntityType == Models.Enums.EntityTypes.Group)
                        .Select(e => e).ToList();
                }
            }

            if (groups != null)
            {
                // A new model replaces the old one on each call, so each rebuild starts with a
                // single handler on the new instance.
                GroupsAutoCompleteSearchModel = new AutoCompleteSearchModel<SearchEntity>(false)
                {
                    SelectedItem = null,
                    Text = null,
                    Mode = SearchMode.StartWith,
                    SuggestionsList = GetSuggestionsListFilter(groups)
                };

                GroupsAutoCompleteSearchModel.SelectedItemChanged += (item) =>
                {
                    if (item != null)
                    {
                        NeedToRefreshAnimalItems = false;
                        // A group already on the task is not added twice, but the search is still
                        // reset and the keyboard hidden either way.
                        if (!_ledWorkingListViewModel.LedTask.Groups.Exists(group => (group.Id == item.Model.EntityId)))
                        {
                            GroupItem groupItem = new GroupItem
                            {
                                Id = item.Model.EntityId,
                                Name = item.Model.EntityName
                            };
                            GroupsItems.Add(new GroupItemWrapper<LedTaskAddGroupsViewModel>(groupItem, this));
                            _ledWorkingListViewModel.LedTask.Groups.Add(groupItem);
                            // Suggestions are recomputed from the captured list, now excluding the
                            // group just added. With groups A, B, C and B already on the task,
                            // picking A leaves only C.
                            GroupsAutoCompleteSearchModel.SuggestionsList = GetSuggestionsListFilter(groups);
                            HasAnimalItems = GroupsItems.Any();
                            NeedToRefreshAnimalItems = true;
                            _ledWorkingListViewModel.ValidateSave();
                        }
                        GroupsAutoCompleteSearchModel.Reset();
                        AppServices.ApplicationProvider.HideKeyBoard();
                    }
                };
            }
        }

        /// <summary>
        /// Returns the given entities minus those whose EntityId matches a group already on the
        /// task, mapped to suggestions titled by DisplayTitle.
        /// </summary>
        private List<SelectItemModel<SearchEntity>> GetSuggestionsListFilter(IEnumerable<SearchEntity> searchEntities)
        {
            List<SearchEntity> allGroupsToSearch = searchEntities.ToList();
            IEnumerable<SearchEntity> excludeAlreadyAddedGroups = allGroupsToSearch
                    .Where(s => _ledWorkingListViewModel.LedTask.Groups.Any(grp => grp.Id == s.EntityId));

            return SearchHelper.GetSearchSuggestions(allGroupsToSearch.Except(excludeAlreadyAddedGroups), s => s.DisplayTitle);
        }

        public ICommand RemoveGroupCommand
        {
            get
            {
                if (_removeGroupCommand == null)
                {
                    // Created once on first access and reused. Matching is by Id, so every
                    // displayed wrapper with that Id is dropped, while only the first task group
                    // with that Id is removed.
                    _removeGroupCommand = new MvxCommand<GroupItem>(group =>
                    {
                        NeedToRefreshAnimalItems = false;
                        IEnumerable<GroupItemWrapper<LedTaskAddGroupsViewModel>> groupsItems = GroupsItems.Where(a => a.Group.Id != group.Id);
                        // Assigning a new collection rather than removing in place raises the
                        // GroupsItems property change.
                        GroupsItems = new ObservableCollection<GroupItemWrapper<LedTaskAddGroupsViewModel>>(groupsItems);
                        // FirstOrDefault yields null when no group matches, and List.Remove then
                        // removes nothing.
                        _ledWorkingListViewModel.LedTask.Groups.Remove(_ledWorkingListViewModel.LedTask.Groups.FirstOrDefault(grp => (grp.Id == group.Id)));
                        // Rebuilds the picker from a fresh fetch so the removed group appears
                        // among the suggestions again.
                        SearchEntitiesChanged();
                        HasAnimalItems = GroupsItems.Any();
                        NeedToRefreshAnimalItems = true;
                        _ledWorkingListViewModel.ValidateSave();
                    });
                }
                return _removeGroupCommand;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            AppServices.CacheService.SearchEntitiesChanged -= SearchEntitiesChanged;
        }

        /// <summary>
        /// Empties both the displayed wrappers and the task's groups. The picker's suggestions are
        /// left as they were.
        /// </summary>
        public void Clear()
        {
            NeedToRefreshAnimalItems = false;
            GroupsItems.Clear();
            _ledWorkingListViewModel.LedTask.Groups.Clear();
            NeedToRefreshAnimalItems = true;
        }
    }
}
