/*
 * Lets the user pick a sire for a breeding or automatic natural breeding event and sends the
 * result through the base class's SendEventAction. Initialize reads the event type from the
 * navigation JSON. If an existing event is passed, it deserializes that event and switches to edit
 * mode with the date locked. OnNavigateTo subscribes to the cache's sire-list change and loads
 * metadata, and each load rebuilds the autocomplete search through SetMetaData and InitSearch.
 * OnNavigateFrom clears the cache's temp object and unsubscribes, so the two calls must stay
 * paired.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Cows;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.Lactation;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using MvvmCross.Commands;
using Newtonsoft.Json;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class BreedingActionViewModel : ActionBaseViewModel
    {
        private BaseBreedingEventModel _eventModel;
        private EventType _eventType;
        private AutoCompleteSearchModel<SireModel> _sireInfoSearch;
        private ICommand _manageSireCommand;
        private ICommand _addSireCommand;

        public BreedingActionViewModel()
        {
            // Created eagerly so that handlers and ValidSaveButton, which dereference
            // SireInfoSearch, find an object before any metadata arrives.
            SireInfoSearch = new AutoCompleteSearchModel<SireModel>(true);
            // Reading AddSireCommand and ManageSireCommand here creates and caches each command,
            // so the menu and any other binding share one instance.
            Menu = new ObservableCollection<SetupMenu>
            {
                new SetupMenu { Color = "#003040", Title = TextSource["EventActionView_AddNewBull"], Command = AddSireCommand },
                new SetupMenu { Color = "#003040", Title = TextSource["EventActionView_ManageSireList"], Command = ManageSireCommand, IsLast = true,}
            };
        }

        public ObservableCollection<SetupMenu> Menu { get; set; }

        public AutoCompleteSearchModel<SireModel> SireInfoSearch
        {
            get => _sireInfoSearch;
            set
            {
                _sireInfoSearch = value;
                RaisePropertyChanged(nameof(SireInfoSearch));
            }
        }

        public ICommand ManageSireCommand =>
            _manageSireCommand = _manageSireCommand ??
                                 new MvxAsyncCommand(OnManageSireListCommand);

        public ICommand AddSireCommand =>
            _addSireCommand = _addSireCommand ??
                              new MvxAsyncCommand(OnAddSireCommand);

        /// <summary>
        /// Save is allowed when the text is blank, which sends a null Sire, or when the selected
        /// sire's Id differs from the edited event's sire. Example: editing an event whose sire has
        /// Id 7 and reselecting Id 7 disables save, while clearing the text enables it. Typed text
        /// with no selection disables save. With no edited event the compared Id is null, so any
        /// selection enables save.
        /// </summary>
        protected override void ValidSaveButton() =>
            IsSaveButtonEnabled = string.IsNullOrWhiteSpace(SireInfoSearch.Text) ||
                                  (SireInfoSearch.SelectedItem != null && SireInfoSearch.SelectedItem.Model.Id != _eventModel?.Sire?.Id);

        protected override void SetMetaData<T>(T res)
        {
            base.SetMetaData(res);
            // Falls back to an empty list when the result is not breeding metadata, so InitSearch
            // still resets the search.
            var items = (res as BreedingEventMetaDataModel)?.Sires ?? new List<SireModel>();
            InitSearch(items);

            // A sire left in the cache temp object is matched by Name and Number, not Id, and
            // selected after InitSearch. It therefore overrides the edited event's sire, and the
            // first match wins.
            var temp = AppServices.CacheService.GetTempObject;
            if (temp is SireModel tempSire)
            {
                var s = items.FirstOrDefault(s => s.Name == tempSire.Name && s.Number == tempSire.Number);
                if (s != null)
                {
                    SireInfoSearch.SelectModel(s);
                }
            }
        }

        public override void OnNavigateTo()
        {
            base.OnNavigateTo();
            AppServices.CacheService.SireListChanged += CacheService_SireListChanged;
            // Not awaited; SetMetaData runs whenever the response arrives.
            GetMedatData<BreedingEventMetaDataModel>().SafeFireAndForget();
        }

        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();
            // Clearing the temp object limits a sire handed back to this screen to the current
            // visit.
            AppServices.CacheService.GetTempObject = null;
            AppServices.CacheService.SireListChanged -= CacheService_SireListChanged;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // If AvailableEvents is missing, _eventType keeps the enum's default value, which also
            // drives the type checks in OnSaveCommand.
            if (!string.IsNullOrEmpty(NavigationParameter?.JsonParams))
            {
                var param = JsonConvert.DeserializeObject<EventActionModel>(NavigationParameter.JsonParams);
                if (param?.AvailableEvents != null)
                {
                    _eventType = param.AvailableEvents.Type;
                }
                // Only the two breeding types produce an _eventModel; any other type leaves it
                // null and the view stays in create mode.
                if (!string.IsNullOrEmpty(param?.EventModelJson))
                {
                    if (_eventType == EventType.Breeding)
                    {
                        _eventModel =
                            JsonConvert.DeserializeObject<BreedingEventModel>(param.EventModelJson);
                    }
                    else if (_eventType == EventType.AutomaticNaturalBreeding)
                    {
                        _eventModel =
                            JsonConvert.DeserializeObject<BreedingAutomaticEventModel>(param.EventModelJson);
                    }
                    // Edit mode shows the original date but disables it; both StartDate and
                    // StartTime come from StartDateTime.
                    if (_eventModel != null)
                    {
                        IsEventDateVisible = true;
                        IsEventDateEnabled = false;
                        StartDate = _eventModel.StartDateTime;
                        StartTime = _eventModel.StartDateTime.TimeOfDay;
                        ViewMode = ViewMode.Edit;
                    }
                }
            }
        }

        private void CacheService_SireListChanged() => GetMedatData<BreedingEventMetaDataModel>().SafeFireAndForget();

        private void InitSearch(List<SireModel> items)
        {
            // Reset runs first because InitSearch is called again on every metadata reload, so
            // earlier suggestions and selection must not survive.
            SireInfoSearch.Reset();
            SireInfoSearch.ShowAllOnEmptyText = true;

            // Favorites come first (true sorts before false under OrderByDescending), then by
            // DisplayInfo. Example: favorites D, B and others C, A order as B, D, A, C.
            SireInfoSearch.SortFunc = list => list.OrderByDescending(s => s.Model.Favorite).ThenBy(s => s.Model.DisplayInfo).ToList();
            SireInfoSearch.OnChangeSuggestionsList = OnChangeSuggestionsSire;

            // Removing before adding keeps exactly one subscription of each handler across
            // repeated InitSearch calls.
            SireInfoSearch.TextChanged -= SireInfoSearch_TextChanged;
            SireInfoSearch.TextChanged += SireInfoSearch_TextChanged;
            SireInfoSearch.SelectedItemChanged -= SireInfoSearch_SelectedItemChanged;
            SireInfoSearch.SelectedItemChanged += SireInfoSearch_SelectedItemChanged;

            SireInfoSearch.SuggestionsList = SearchHelper.GetSearchSuggestions(items, s => s.DisplayInfo);

            ValidSaveButton();

            // In edit mode the existing sire is reselected by Id, the same Id ValidSaveButton
            // compares against.
            if (_eventModel?.Sire != null)
            {
                SireInfoSearch.SelectModel(l => l.Id == _eventModel.Sire.Id);
            }
        }

        /// <summary>
        /// The last item's separator is transparent. A favorite followed by a non-favorite gets
        /// #1999D6 to mark where favorites end, and every other item gets #EBEAEB. Example: [fav,
        /// fav, other, other] gives #EBEAEB, #1999D6, #EBEAEB, transparent.
        /// </summary>
        private void OnChangeSuggestionsSire(List<SelectItemModel<SireModel>> suggestions)
        {
            for (int i = 0; i < suggestions.Count; i++)
            {
                var model = suggestions[i].Model;

                if (i + 1 == suggestions.Count)
                {
                    model.SeparatorColor = "#00000000";
                    continue;
                }

                if (model.Favorite)
                {
                    model.SeparatorColor = suggestions[i + 1].Model.Favorite ? "#EBEAEB" : "#1999D6";
                    continue;
                }

                model.SeparatorColor = "#EBEAEB";
            }
        }

        private void SireInfoSearch_TextChanged(string obj)
        {
            // Empty text drops the selection, so blank text always means no sire in OnSaveCommand.
            if (string.IsNullOrEmpty(obj))
            {
                SireInfoSearch.SelectedItem = null;
            }

            ValidSaveButton();
        }

        private void SireInfoSearch_SelectedItemChanged(SelectItemModel<SireModel> item)
        {
            ValidSaveButton();

            // The keyboard is hidden only when a sire is picked, not when the selection is
            // cleared.
            if (item != null)
            {
                AppServices.ApplicationProvider.HideKeyBoard();
            }
        }

        protected override async Task OnSaveCommand()
        {
            SireModel sire = null;

            // Only Id, Number and Name are copied into a fresh SireModel; other fields of the
            // suggestion are not sent.
            if (SireInfoSearch.SelectedItem != null)
            {
                sire = new SireModel
                {
                    Id = SireInfoSearch.SelectedItem.Model.Id,
                    Number = SireInfoSearch.SelectedItem.Model.Number,
                    Name = SireInfoSearch.SelectedItem.Model.Name
                };
            }

            BaseBreedingEventModel eventModel = null;

            if (_eventType == EventType.Breeding)
            {
                eventModel = new BreedingEventModel();
            }
            else if (_eventType == EventType.AutomaticNaturalBreeding)
            {
                eventModel = new BreedingAutomaticEventModel();
            }

            if (eventModel != null)
            {
                eventModel.Sire = sire;
                eventModel.Type = _eventType;
                // EventId 0 means a new event; in edit mode the edited event's id is reused.
                eventModel.EventId = _eventModel?.EventId ?? 0;

                await SendEventAction(eventModel);
            }

            // Runs even when the type matched neither branch and nothing was sent.
            RaiseRefreshMessage();
        }

        private async Task OnAddSireCommand()
        {
            AppServices.ApplicationProvider.HideKeyBoard();
            await AppServices.NavigationService.NavigateToView<NewSireViewModel>();
        }

        private async Task OnManageSireListCommand() => 
            await AppServices.NavigationService.NavigateToView<ManageSireListViewModel>();

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Setting null after Dispose also raises a property change, so bound views see the
            // search removed.
            SireInfoSearch?.Dispose();
            SireInfoSearch = null;
        }
    }
}
