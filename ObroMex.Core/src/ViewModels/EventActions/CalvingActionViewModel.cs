/*
 * Collects a calving event from three inputs: a calving-ease choice, the cow's destination group,
 * and up to three newborns edited on a separate screen. It then sends the event through
 * SendEventAction. Initialize awaits metadata, and SetMetaData fills the ease and group pickers
 * and sets their defaults. Adding or editing a newborn serializes it into a navigation parameter,
 * subscribes once to AddNewBornMessage and opens NewBornActionViewModel. The reply is applied in
 * SetNewBorn, which drops the subscription and adds, replaces or removes the entry by Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events;
using ObroMex.Core.Models.Events.Lactation;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class CalvingActionViewModel : ActionBaseViewModel
    {
        private ICommand _addNewbornsCommand;
        private MvxSubscriptionToken _addNewBornToken;
        private ICommand _clearSelectionCommand;
        private List<SelectItemModel<SelectableItemModel>> _easeSearchItemsSource;
        private SelectItemModel<SelectableItemModel> _easeSearchSelectedItem;
        private SelectItemModel<GroupsMetaDataModel> _groupSelectedItem;
        private List<SelectItemModel<GroupsMetaDataModel>> _groupsItemsSource;
        private CalvingEventMetaDataModel _metaData;
        private List<NewbornsModel> _newborns;

        public CalvingActionViewModel()
        {
            EaseSearchItemsSource = new List<SelectItemModel<SelectableItemModel>>();
            GroupsItemsSource = new List<SelectItemModel<GroupsMetaDataModel>>();
            Newborns = new List<NewbornsModel>();
        }

        /// <summary>
        /// Caps newborns at three; false once OnDestroy has nulled the list.
        /// </summary>
        public bool CanAddNewBorn => Newborns != null && Newborns.Count < 3;

        public List<SelectItemModel<GroupsMetaDataModel>> GroupsItemsSource
        {
            get => _groupsItemsSource;
            set => SetProperty(ref _groupsItemsSource, value);
        }

        public SelectItemModel<GroupsMetaDataModel> GroupSelectedItem
        {
            get => _groupSelectedItem;
            set
            {
                SetProperty(ref _groupSelectedItem, value);
                // Runs on every assignment, changed or not, so save state follows the group
                // choice.
                ValidSaveButton();
            }
        }

        public List<SelectItemModel<SelectableItemModel>> EaseSearchItemsSource
        {
            get => _easeSearchItemsSource;
            set => SetProperty(ref _easeSearchItemsSource, value);
        }

        public SelectItemModel<SelectableItemModel> EaseSearchSelectedItem
        {
            get => _easeSearchSelectedItem;
            set
            {
                // The keyboard is hidden only when the value actually changed.
                if (SetProperty(ref _easeSearchSelectedItem, value))
                {
                    AppServices.ApplicationProvider.HideKeyBoard();
                }
            }
        }

        public List<NewbornsModel> Newborns
        {
            get => _newborns;
            set
            {
                SetProperty(ref _newborns, value);
                // In-place changes in SetNewBorn bypass this setter, so that method raises both
                // notifications itself.
                RaisePropertyChanged(() => CanAddNewBorn);
            }
        }

        public ICommand AddNewbornsCommand =>
            _addNewbornsCommand = _addNewbornsCommand ??
                                  new MvxAsyncCommand<NewbornsModel>(OnAddNewbornsCommand);

        public ICommand ClearSelectionCommand =>
            _clearSelectionCommand = _clearSelectionCommand ?? new MvxCommand(() =>
            {
                // The first source item is the "unselect" placeholder inserted by SetMetaData,
                // which has no Model, so saving then leaves CalvingEase unset.
                EaseSearchSelectedItem = EaseSearchItemsSource.FirstOrDefault();
            });

        protected override async Task OnSaveCommand()
        {
            var eventModel = new CalvingEventModel
            {
                Type = EventType.Calving,
                Newborns = Newborns
            };

            // The placeholder and missing choices have a null Model and are skipped, leaving those
            // fields unset on the event.
            if (EaseSearchSelectedItem?.Model != null)
            {
                eventModel.CalvingEase = EaseSearchSelectedItem.Model;
            }

            if (GroupSelectedItem?.Model != null)
            {
                eventModel.DestinationGroup = GroupSelectedItem.Model.Id;
            }

            await SendEventAction(eventModel);
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Awaited, unlike a fire-and-forget load, so the pickers are filled before Initialize
            // completes.
            await GetMedatData<CalvingEventMetaDataModel>();
        }

        protected override void SetMetaData<T>(T res)
        {
            _metaData = res as CalvingEventMetaDataModel;

            if (_metaData?.CalvingEase != null)
            {
                // easeItems and EaseSearchItemsSource are the same list. After Insert(0, ...),
                // easeItems.FirstOrDefault() returns the placeholder, so the picker starts on
                // "unselect".
                var easeItems = SearchHelper.GetSearchSuggestions(_metaData.CalvingEase, s => s.Value);
                EaseSearchItemsSource = easeItems;
                EaseSearchItemsSource.Insert(0, new SelectItemModel<SelectableItemModel>
                {
                    Caption = TextSource["EventActionView_UnSelect"]
                });
                EaseSearchSelectedItem = easeItems.FirstOrDefault();
            }

            if (_metaData?.CowGroups != null)
            {
                GroupsItemsSource = SearchHelper.GetSelectItemsSource(_metaData.CowGroups, s => s.Name);
                // Preselects the group flagged IsDefault. If none is flagged the selection is null
                // and save stays disabled.
                GroupSelectedItem = GroupsItemsSource.FirstOrDefault(g => g.Model.IsDefault);
            }

            ValidSaveButton();
        }

        protected override void ValidSaveButton() =>
            IsSaveButtonEnabled = GroupSelectedItem is {};

        private async Task OnAddNewbornsCommand(NewbornsModel newborn)
        {
            // Returns only when the list is full and no existing newborn is given, so editing
            // still works at the limit of three.
            if (!CanAddNewBorn && newborn == null)
            {
                return;
            }

            AppServices.ApplicationProvider.HideKeyBoard();
            // Combines the culture's short date with a 24-hour time, e.g. a StartTime of 14h05m
            // gives "14:05" after the date.
            string d = StartDate.Date.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            string t = StartTime.ToString(@"hh\:mm");
            InitParamsWithType<ClientNavigation> param = new InitParamsWithType<ClientNavigation>
            {
                StringValue = $"{d} {t}"
            };
            if (newborn != null)
            {
                // An existing newborn carries its list position so SetNewBorn can replace or
                // remove it. A new one gets -1, defaults to female and alive, and takes the
                // default newborn group's Id, or 0 when none is flagged.
                newborn.Index = Newborns.IndexOf(newborn);
            }
            else
            {
                newborn = new NewbornsModel
                {
                    Index = -1,
                    Sex = Sex.Female,
                    Condition = Condition.Alive,
                    DestinationGroup = _metaData?.NewbornsGroups
                        .FirstOrDefault(c => c.IsDefault)?.Id ?? 0
                };
            }

            // The group choices travel inside the serialized newborn for the newborn screen to
            // offer.
            newborn.Groups = _metaData?.NewbornsGroups;
            param.JsonParams = JsonHelper.SerializeObject(newborn);

            // Subscribing only while no token exists keeps repeated taps from stacking handlers;
            // delivery on the main thread suits the bound list that SetNewBorn changes.
            if (_addNewBornToken == null)
            {
                _addNewBornToken = AppServices.MvxMessenger.SubscribeOnMainThread<AddNewBornMessage>(s =>
                {
                    SetNewBorn(s.Newborn);
                });
            }

            await AppServices.NavigationService.NavigateToView<NewBornActionViewModel, InitParamsWithType<ClientNavigation>>(param);
        }

        private void SetNewBorn(NewbornsModel newborn)
        {
            // The token is released on the first reply, so each navigation handles one message.
            if (AppServices.MvxMessenger.HasSubscriptionsFor<AddNewBornMessage>() && _addNewBornToken != null)
            {
                AppServices.MvxMessenger.Unsubscribe<AddNewBornMessage>(_addNewBornToken);
                _addNewBornToken = null;
            }

            if (newborn == null)
            {
                return;
            }

            // ElementAtOrDefault yields null for -1 or out-of-range indexes. A deleted newborn
            // with a valid index is removed, a new one (-1) is appended, and otherwise a valid
            // index is replaced. A deleted new one with -1 changes nothing.
            if (newborn.IsDeleted && Newborns.ElementAtOrDefault(newborn.Index) != null)
            {
                Newborns.RemoveAt(newborn.Index);
            }
            else
            {
                if (!newborn.IsDeleted && newborn.Index == -1)
                {
                    Newborns.Add(newborn);
                }
                else
                {
                    if (Newborns.ElementAtOrDefault(newborn.Index) != null)
                    {
                        Newborns[newborn.Index] = newborn;
                    }
                }
            }

            // Newborns is a plain List, so bindings re-read it only after these notifications.
            RaisePropertyChanged(() => Newborns);
            RaisePropertyChanged(() => CanAddNewBorn);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Backing fields are cleared directly, so no property-change notifications fire during
            // teardown.
            _easeSearchItemsSource = null;
            _easeSearchSelectedItem = null;
            _groupSelectedItem = null;
            _groupsItemsSource = null;
            _metaData = null;
            _newborns = null;
        }
    }
}
