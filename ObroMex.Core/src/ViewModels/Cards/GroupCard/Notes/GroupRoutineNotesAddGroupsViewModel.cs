/*
 * Keeps the groups of the parent view model's routine note in step with a displayed list of
 * wrapped group items and an autocomplete picker for adding more. SetGroups must run first: it
 * stores the white list, builds items from the note's current groups and then creates the picker.
 * Picking a suggestion adds to both lists, while the remove command and Clear take from both and
 * rebuild the suggestions so chosen groups are not offered again. NeedToRefreshAnimalItems goes
 * false before each change and true after it. A cache event rebuilds the picker from freshly
 * fetched search entities until OnDestroy unsubscribes.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Models.WorkingList.Wrappers;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.Cards.GroupCard.Notes
{
    public class GroupRoutineNotesAddGroupsViewModel : BaseViewModel<Models.Infra.InitParams>
    {
        /// <summary>
        /// When non-empty, limits suggestions to search entities whose EntityId matches one of
        /// these groups; an empty list means no limit.
        /// </summary>
        private List<LightGroupModel> _whiteListGroup;
        private readonly GroupRoutineNoteViewModel _groupRoutineNoteViewModel;
        private bool _needToRefreshAnimalItems;

        public bool NeedToRefreshAnimalItems
        {
            get => _needToRefreshAnimalItems;
            set => SetProperty(ref _needToRefreshAnimalItems, value);
        }

        private AutoCompleteSearchModel<SearchEntity> _groupsAutoCompleteSearchModel;
        public AutoCompleteSearchModel<SearchEntity> GroupsAutoCompleteSearchModel
        {
            get => _groupsAutoCompleteSearchModel;
            set => SetProperty(ref _groupsAutoCompleteSearchModel, value);
        }

        #region GroupItems

        private ObservableCollection<GroupItemWrapper<GroupRoutineNotesAddGroupsViewModel>> _groupsItems;

        public ObservableCollection<GroupItemWrapper<GroupRoutineNotesAddGroupsViewModel>> GroupsItems
        {
            get { return _groupsItems; }
            set { SetProperty(ref _groupsItems, value); }
        }

        private bool _hasAnimalItems;

        public bool HasAnimalItems
        {
            get => _hasAnimalItems;
            set => SetProperty(ref _hasAnimalItems, value);
        }

        #endregion


        #region Constructors 

        /// <summary>
        /// The cache subscription lives until OnDestroy removes it.
        /// </summary>
        public GroupRoutineNotesAddGroupsViewModel(GroupRoutineNoteViewModel groupRoutineNoteViewModel)
        {
            GroupsItems = new ObservableCollection<GroupItemWrapper<GroupRoutineNotesAddGroupsViewModel>>();

            AppServices.CacheService.SearchEntitiesChanged += SearchEntitiesChanged;
            _groupRoutineNoteViewModel = groupRoutineNoteViewModel;
        }

        #endregion


        #region Commands

        private ICommand _removeGroupCommand;

        public ICommand RemoveGroupCommand
        {
            get
            {
                // Created on first access and then reused.
                _removeGroupCommand = _removeGroupCommand ?? new MvxCommand<GroupItem>(
                                          (GroupItem group) =>
                                          {
                                              NeedToRefreshAnimalItems = false;

                                              // Builds a new collection without every item sharing
                                              // the removed Id, then replaces GroupsItems rather
                                              // than removing in place.
                                              var items = GroupsItems.Where(a => a.Group.Id != group.Id);
                                              GroupsItems = new ObservableCollection<GroupItemWrapper<GroupRoutineNotesAddGroupsViewModel>>(items);

                                              // Takes out only the first note group with that Id.
                                              _groupRoutineNoteViewModel.GroupRoutineNote.Groups.Remove(
                                                  _groupRoutineNoteViewModel.GroupRoutineNote.Groups.FirstOrDefault(grp => grp.Id == group.Id)
                                                  );

                                              // Refetches search entities and rebuilds the picker,
                                              // so the removed group is offered again.
                                              SearchEntitiesChanged();

                                              HasAnimalItems = GroupsItems.Any();


                                              NeedToRefreshAnimalItems = true;
                                              // Called after the note's groups have changed, so
                                              // the check sees the new list.
                                              _groupRoutineNoteViewModel.ValidateSave();
                                          }
                                      );
                return _removeGroupCommand;
            }
        }

        #endregion


        #region Methods

        public async Task SetGroups(List<SearchEntity> groups, List<LightGroupModel> whiteListGroups)
        {
            // A null white list becomes empty, which disables filtering in
            // GetSuggestionsListFilter.
            _whiteListGroup = whiteListGroups ?? new List<LightGroupModel>();

            NeedToRefreshAnimalItems = false;
            // Items are appended to the existing GroupsItems; null entries in the note are
            // skipped.
            if (_groupRoutineNoteViewModel.GroupRoutineNote?.Groups != null)
                foreach (var group in _groupRoutineNoteViewModel?.GroupRoutineNote?.Groups)
                {
                    if (group == null) continue;

                    var gr = new GroupItem
                    {
                        Id = group.Id,
                        Name = group.Name
                    };

                    GroupsItems.Add(new GroupItemWrapper<GroupRoutineNotesAddGroupsViewModel>(gr, this));
                }

            HasAnimalItems = GroupsItems.Any();
            NeedToRefreshAnimalItems = true;

            // The given groups seed the picker; passing null makes it fetch them instead.
            await InitGroupsAutoCompleteSearchModel(groups);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            AppServices.CacheService.SearchEntitiesChanged -= SearchEntitiesChanged;
        }


        public void Clear()
        {
            NeedToRefreshAnimalItems = false;
            GroupsItems.Clear();
            // Throws if GroupRoutineNote is null. Unlike removal, clearing does not call
            // ValidateSave.
            _groupRoutineNoteViewModel.GroupRoutineNote.Groups.Clear();
            SearchEntitiesChanged();
            HasAnimalItems = GroupsItems.Any();
            NeedToRefreshAnimalItems = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Passes null so the entities are fetched again from the data service.
        /// </summary>
        private async void SearchEntitiesChanged()
        {
            await InitGroupsAutoCompleteSearchModel(null);
        }

        #endregion


        #region Private Methods

        private async Task InitGroupsAutoCompleteSearchModel(List<SearchEntity> groups)
        {
            // With no list given, fetches all search entities and keeps only those of type Group.
            // If the fetch fails or has no data, groups stays null and the current picker is left
            // as it is.
            if (groups == null)
            {
                var searchResult = await AppServices.DataService.GetSearchEntities();
                if (searchResult.SucessWithData)
                    groups = searchResult.Data?.Result?.Where(e => e.EntityType == EntityTypes.Group).Select(e => e).ToList();
            }

            if (groups != null)
            {
                // A fresh model is built on every call, so the handler below is attached only to
                // this instance.
                GroupsAutoCompleteSearchModel = new AutoCompleteSearchModel<SearchEntity>(false)
                {
                    SelectedItem = null,
                    Text = null,
                    Mode = SearchMode.StartWith,
                    SuggestionsList = GetSuggestionsListFilter(groups)
                };

                GroupsAutoCompleteSearchModel.SelectedItemChanged += (item) =>
                {
                    if (item == null) return;

                    NeedToRefreshAnimalItems = false;

                    // Matches on EntityId; if the group is already on the note nothing is added,
                    // but the box is still reset and the keyboard hidden.
                    if (!_groupRoutineNoteViewModel.GroupRoutineNote.Groups.ToList().Exists(group => group.Id == item.Model.EntityId))
                    {

                        var gr = new GroupItem
                        {
                            Id = item.Model.EntityId,
                            Name = item.Model.EntityName
                        };

                        GroupsItems.Add(new GroupItemWrapper<GroupRoutineNotesAddGroupsViewModel>(gr, this));

                        // The note stores a LightGroupModel with the same Id and Name as the
                        // displayed item.
                        var selectedGroup = new LightGroupModel()
                        {
                            Id = gr.Id,
                            Name = gr.Name
                        };
                        _groupRoutineNoteViewModel.GroupRoutineNote.Groups.Add(selectedGroup);

                        // Recomputed from the same entity list, so the group just added drops out
                        // of the suggestions.
                        GroupsAutoCompleteSearchModel.SuggestionsList = GetSuggestionsListFilter(groups);

                        HasAnimalItems = GroupsItems.Any();

                        NeedToRefreshAnimalItems = true;
                        _groupRoutineNoteViewModel.ValidateSave();
                    }

                    // Runs whether or not a group was added, clearing the selection for the next
                    // pick.
                    GroupsAutoCompleteSearchModel.Reset();

                    AppServices.ApplicationProvider.HideKeyBoard();
                };
            }
        }

        private List<SelectItemModel<SearchEntity>> GetSuggestionsListFilter(IEnumerable<SearchEntity> searchEntities)
        {
            List<SearchEntity> lSearchEntities;
            // Example: white list Ids 1 and 2, entities 1, 2 and 3, note already holding 2; the
            // white list leaves 1 and 2, and the note filter below leaves only 1.
            if (_whiteListGroup.Any())
                lSearchEntities = searchEntities.Where(s => _whiteListGroup.Any(g => g.Id == s.EntityId)).ToList();
            else
                lSearchEntities = searchEntities.ToList();

            // Entities already on the note; these are removed from the suggestions by Except.
            var selectedSearchEntities = lSearchEntities.Where(s => _groupRoutineNoteViewModel.GroupRoutineNote.Groups.Any(grp => grp.Id == s.EntityId));

            // Each remaining entity is shown by its DisplayTitle.
            return SearchHelper.GetSearchSuggestions(lSearchEntities.Except(selectedSearchEntities), (s) => s.DisplayTitle);
        }

        #endregion
    }
}
