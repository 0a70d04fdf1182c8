/*
 * Keeps the list of groups attached to a sorting task and the autocomplete used to add more.
 * Group-type search entities are loaded from the data service, and only those not yet on the task
 * are offered as suggestions. Each add or remove changes both GroupItems and the shared
 * SortingTaskModel.Groups id list, then asks the parent view model to re-validate saving.
 * NeedToRefreshGroupItems is set false before each change to the list and true after it. A
 * cache-change event rebuilds the autocomplete, and OnDestroy removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.Wrappers;

namespace ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared
{
    public class SortingTaskAddGroupsViewModel : BaseViewModel<InitParams>, ISortingTaskAddGroupsViewModel
    {
        private readonly ISortingTaskViewModel _sortingTaskViewModel;

        /// <summary>
        /// Group-type entities from the last successful load; while this is still null, SetGroups
        /// adds no items.
        /// </summary>
        private List<SearchEntity> _groupsEntities;
        private string _header;
        private string _hint;
        /// <summary>
        /// Brackets every change to GroupItems: false while the list is being changed, true once it
        /// is complete.
        /// </summary>
        private bool _needToRefreshGroupItems;

        private AutoCompleteSearchModel<SearchEntity> _groupIdAutoCompleteSearchModel;
        private ObservableCollection<GroupItemWrapper<SortingTaskAddGroupsViewModel>> _groupItems;
        private bool _hasGroupItems;
        private ICommand _removeGroupCommand;

        public string Header {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public string Hint {
            get => _hint;
            set => SetProperty(ref _hint, value);
        }

        public bool NeedToRefreshGroupItems {
            get => _needToRefreshGroupItems;
            set => SetProperty(ref _needToRefreshGroupItems, value);
        }

        public AutoCompleteSearchModel<SearchEntity> GroupIdAutoCompleteSearchModel {
            get => _groupIdAutoCompleteSearchModel;
            set => SetProperty(ref _groupIdAutoCompleteSearchModel, value);
        }

        public ObservableCollection<GroupItemWrapper<SortingTaskAddGroupsViewModel>> GroupItems {
            get => _groupItems;
            set => SetProperty(ref _groupItems, value);
        }

        public bool HasGroupItems {
            get => _hasGroupItems;
            set => SetProperty(ref _hasGroupItems, value);
        }

        public SortingTaskAddGroupsViewModel(ISortingTaskViewModel sortingTaskViewModel)
        {
            _sortingTaskViewModel = sortingTaskViewModel;
            GroupItems = new ObservableCollection<GroupItemWrapper<SortingTaskAddGroupsViewModel>>();

            // Each cache change reloads the entities and replaces the autocomplete model;
            // OnDestroy detaches this handler.
            AppServices.CacheService.SearchEntitiesChanged += SearchEntitiesChanged;
        }

        public async Task SetGroups()
        {
            // Awaited first so that _groupsEntities is loaded before task group ids are resolved
            // to names.
            await InitGroupIdAutoCompleteSearchModel();

            NeedToRefreshGroupItems = false;
            if (_sortingTaskViewModel.SortingTaskModel?.Groups != null && _groupsEntities != null)
            {
                foreach (var groupId in _sortingTaskViewModel.SortingTaskModel.Groups)
                {
                    // Ids on the task with no matching entity are skipped, so GroupItems can end
                    // up shorter than Groups.
                    var groupEntity = _groupsEntities.FirstOrDefault(grp => grp.EntityId == groupId);
                    if (groupEntity != null)
                    {
                        // Deletion is turned off for groups on a past shift.
                        GroupItems.Add(new GroupItemWrapper<SortingTaskAddGroupsViewModel>(new GroupItem
                        {
                            Id = groupEntity.EntityId, 
                            Name = groupEntity.EntityName,
                            EnableDelete = !_sortingTaskViewModel.SortingTaskModel.IsPastShift
                        }, this));
                    }
                }
            }
            HasGroupItems = GroupItems.Count > 0;
            NeedToRefreshGroupItems = true;
        }

        /// <summary>
        /// Declared async void so it can handle the cache event; Clear and OnRemoveGroup also call
        /// it without awaiting, so the rebuild can finish after they return.
        /// </summary>
        private async void SearchEntitiesChanged()
        {
            await InitGroupIdAutoCompleteSearchModel();
        }

        private async Task InitGroupIdAutoCompleteSearchModel()
        {
            var elementsResult = await AppServices.DataService.GetSearchEntities();

            // On an error or an empty result, the previous entities and model are kept unchanged.
            if (elementsResult.HasError || !elementsResult.HasData)
                return;
            
            _groupsEntities = elementsResult.Data?
                .Result?
                .Where(e => e.EntityType == EntityTypes.Group)
                .Select(e => e)
                .ToList();

            // A new model is built on every load, and the selection handler below is attached to
            // that new instance.
            GroupIdAutoCompleteSearchModel = new AutoCompleteSearchModel<SearchEntity>(false)
            {
                SelectedItem = null,
                Text = null,
                Mode = SearchMode.StartWith,
                SuggestionsList = GetSuggestionsListFilter(_groupsEntities)
            };

            GroupIdAutoCompleteSearchModel.SelectedItemChanged += item =>
            {
                if (item == null)
                    return;

                NeedToRefreshGroupItems = false;
                // A group that is already on the task is not added again; the box is only reset.
                if (!_sortingTaskViewModel.SortingTaskModel.Groups.Exists(groupId => groupId == item.Model.EntityId))
                {
                    var groupItem = new GroupItem
                    {
                        Id = item.Model.EntityId,
                        Name = item.Model.EntityName,
                        EnableDelete = !_sortingTaskViewModel.SortingTaskModel.IsPastShift
                    };

                    GroupItems.Add(new GroupItemWrapper<SortingTaskAddGroupsViewModel>(groupItem, this));
                    _sortingTaskViewModel.SortingTaskModel.Groups.Add(item.Model.EntityId);

                    // Rebuilding the suggestions removes the group just added, so it cannot be
                    // picked a second time.
                    GroupIdAutoCompleteSearchModel.SuggestionsList = GetSuggestionsListFilter(_groupsEntities);

                    HasGroupItems = GroupItems.Count > 0;
                    NeedToRefreshGroupItems = true;

                    _sortingTaskViewModel.ValidateSave();
                }

                // Runs whether or not a group was added, which clears the selection and text and
                // hides the keyboard.
                GroupIdAutoCompleteSearchModel.Reset();
                AppServices.ApplicationProvider.HideKeyBoard();
            };
        }

        /// <summary>
        /// Keeps only the entities whose id is not already in the task's Groups and turns them into
        /// suggestions titled by DisplayTitle. For example, entities 1, 2 and 3 with Groups [2]
        /// give suggestions for 1 and 3.
        /// </summary>
        private List<SelectItemModel<SearchEntity>> GetSuggestionsListFilter(IEnumerable<SearchEntity> searchEntities)
        {

            var searchEntitiesList = searchEntities.ToList();
            var groupItemsIds = searchEntitiesList.Where(s => _sortingTaskViewModel.SortingTaskModel.Groups.Any(grp => grp == s.EntityId));
            var arrayFilter = searchEntitiesList.Except(groupItemsIds);

            return SearchHelper.GetSearchSuggestions(arrayFilter, s => s.DisplayTitle);
        }

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public ICommand RemoveGroupCommand => _removeGroupCommand ?? (_removeGroupCommand = new MvxCommand<GroupItem>(OnRemoveGroup));

        public override void OnDestroy()
        {
            base.OnDestroy();
            AppServices.CacheService.SearchEntitiesChanged -= SearchEntitiesChanged;
        }

        public void Clear()
        {
            NeedToRefreshGroupItems = false;
            GroupItems.Clear();
            // Empties the shared model list as well; the reload that follows makes every group
            // available as a suggestion again.
            _sortingTaskViewModel.SortingTaskModel.Groups.Clear();
            SearchEntitiesChanged();
            HasGroupItems = GroupItems.Count > 0;
            NeedToRefreshGroupItems = true;
        }

        public void SetTexts(SchedulerTaskType value)
        {
            // The Groups task type gets its own header and hint; any other type uses the
            // EffectiveGroups text for both.
            if (value == SchedulerTaskType.Groups)
            {
                Header = TextSource["SortingAddGroups"];
                Hint = TextSource["SortingAddGroupsHint"];
            }
            else
            {
                Header = TextSource["EffectiveGroups"];
                Hint = TextSource["EffectiveGroups"];
            }
        }

        private void OnRemoveGroup(GroupItem group)
        {
            NeedToRefreshGroupItems = false;
            // Drops every wrapper with that id and assigns a new collection, which raises a change
            // notification for GroupItems itself.
            var groupItems = GroupItems.Where(a => a.Group.Id != group.Id);
            GroupItems = new ObservableCollection<GroupItemWrapper<SortingTaskAddGroupsViewModel>>(groupItems);
            // Removes the id from the model; the reload that follows offers the group as a
            // suggestion again.
            _sortingTaskViewModel.SortingTaskModel.Groups.Remove(group.Id);
            SearchEntitiesChanged();

            HasGroupItems = GroupItems.Count > 0;
            NeedToRefreshGroupItems = true;

            _sortingTaskViewModel.ValidateSave();
        }
    }
}
