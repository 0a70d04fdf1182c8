/*
 * Edits one newborn record received as JSON in the navigation parameter, and returns it by
 * publishing an AddNewBornMessage instead of saving it here. Initialize deserializes the record,
 * builds the sex and condition pick lists from every enum value, builds the group list from the
 * record's own Groups, and then copies the record's fields into the bound properties. The setters
 * for id, sex, condition and group re-run ValidSaveButton, so the save button follows each edit.
 * Save writes the properties back into the same record object and publishes it. Delete flags that
 * object and publishes it, close publishes null, and all three then go back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Helpers;
using ObroMex.Core.Messages;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.Lactation;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Infra;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.EventActions
{
    public class NewBornActionViewModel : ActionBaseViewModel
    {          
        private ICommand _closeNewbornCommand;

        private List<SelectItemModel<Condition>> _conditionItemsSource;

        private SelectItemModel<Condition> _conditionSelectedItem;

        private ICommand _deletCommand;

        private SelectItemModel<GroupsMetaDataModel> _groupSelectedItem;

        private List<SelectItemModel<GroupsMetaDataModel>> _groupsItemsSource;

        private string _idNumber;

        private bool _isAlive;

        private bool _isDeletable;

        /// <summary>
        /// The record under edit. Save and Delete change this same instance before publishing it,
        /// so the subscriber receives the modified object. It is set in Initialize and cleared in
        /// OnDestroy.
        /// </summary>
        private NewbornsModel _newBorn;

        private string _ornNumber;

        private List<SelectItemModel<Sex>> _sexItemsSource;

        private SelectItemModel<Sex> _sexSelectedItem;

        private string _startTime;

        public NewBornActionViewModel()
        {
            Title = TextSource["EventActionView_AddNewborns"];
        }

        public string StartTime
        {
            get => _startTime;
            set => SetProperty(ref _startTime, value);
        }

        public string IdNumber
        {
            get => _idNumber;
            set
            {
                SetProperty(ref _idNumber, value);
                // The id is re-checked on every change because a live female cannot be saved
                // without one.
                ValidSaveButton();
            }
        }

        public string OrnNumber
        {
            get => _ornNumber;
            set => SetProperty(ref _ornNumber, value);
        }

        public bool IsDeletable
        {
            get => _isDeletable;
            set => SetProperty(ref _isDeletable, value);
        }

        public List<SelectItemModel<Condition>> ConditionItemsSource
        {
            get => _conditionItemsSource;
            set => SetProperty(ref _conditionItemsSource, value);
        }

        public SelectItemModel<Condition> ConditionSelectedItem
        {
            get => _conditionSelectedItem;
            set
            {
                SetProperty(ref _conditionSelectedItem, value);
                ValidSaveButton();
                // Keeps IsAlive in step with the chosen condition each time the selection changes.
                SetIsDestinationGroupVisible();
            }
        }

        public List<SelectItemModel<Sex>> SexItemsSource
        {
            get => _sexItemsSource;
            set => SetProperty(ref _sexItemsSource, value);
        }

        public SelectItemModel<Sex> SexSelectedItem
        {
            get => _sexSelectedItem;
            set
            {
                SetProperty(ref _sexSelectedItem, value);
                ValidSaveButton();
            }
        }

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
                ValidSaveButton();
            }
        }

        public bool IsAlive
        {
            get => _isAlive;
            set => SetProperty(ref _isAlive, value);
        }

        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        public ICommand DeleteCommand => _deletCommand = _deletCommand ?? new MvxAsyncCommand(OnDeleteCommand);

        public ICommand CloseNewbornCommand => _closeNewbornCommand = _closeNewbornCommand ?? new MvxAsyncCommand(OnCloseNewbornCommand);

        private async Task OnCloseNewbornCommand()
        {
            // A close sends a null Newborn, while save and delete send the record, so the
            // subscriber can tell a plain close from an edit.
            RaiseNewBornlMessage(null);
            await OnGoBackCommand();
        }

        private async Task OnDeleteCommand()
        {
            // The record is not removed here. It is flagged IsDeleted and handed back, and the
            // subscriber handles the removal.
            _newBorn.IsDeleted = true;
            RaiseNewBornlMessage(_newBorn);
            await OnGoBackCommand();
        }

        public override async Task Initialize()
        {
            try
            {
                await base.Initialize();                
                // The start time comes from the parameter's string value, and the record comes
                // from its JsonParams.
                StartTime = NavigationParameter.StringValue;
                _newBorn = JsonHelper.DeSerializerResponse<NewbornsModel>(NavigationParameter.JsonParams, null);
                Title = TextSource["EventActionView_Newborns_Title"];
                // This must run after _newBorn is assigned, because it preselects the items that
                // match the record's Sex, Condition and DestinationGroup.
                InitCollections();
                // A record whose Index is -1 is not deletable. Any other index enables delete.
                IsDeletable = _newBorn.Index != -1;
                OrnNumber = _newBorn.ORN;
                IdNumber = _newBorn.AnimalName;
                ValidSaveButton();
            }
            catch (System.Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
        }

        private void InitCollections()
        {
            var sexType = typeof(Sex);
            // Each enum value becomes one item, captioned through the text key "Enum_Sex_<value>".
            // For example, Sex.Female looks up "Enum_Sex_Female".
            var sexes = ((Sex[])System.Enum.GetValues(sexType)).Cast<Sex>().ToList();
            SexItemsSource = SearchHelper.GetSelectItemsSource(sexes,
                s => TextSource[$"Enum_{sexType.Name}_{s}"]);

            // Preselects the item whose value equals the record's Sex.
            SexSelectedItem = SexItemsSource.FirstOrDefault(s => s.Model == _newBorn.Sex);

            var conditionType = typeof(Condition);
            var conditions = ((Condition[])System.Enum.GetValues(conditionType)).Cast<Condition>().ToList();
            ConditionItemsSource = SearchHelper.GetSelectItemsSource(conditions,
                s => TextSource[$"Enum_{conditionType.Name}_{s}"]);

            // Setting the condition through its setter also updates IsAlive.
            ConditionSelectedItem = ConditionItemsSource.FirstOrDefault(s => s.Model == _newBorn.Condition);

            // If the record has no Groups, GroupsItemsSource stays null and no group can be
            // chosen, so a live female cannot be saved.
            if (_newBorn.Groups != null)
            {
                GroupsItemsSource = SearchHelper.GetSelectItemsSource(_newBorn.Groups, s => s.Name);
                // The group is matched by comparing its Id with the record's DestinationGroup.
                GroupSelectedItem =
                    GroupsItemsSource.FirstOrDefault(g => g.Model.Id == _newBorn.DestinationGroup);
            }
        }

        private void RaiseNewBornlMessage(NewbornsModel newBorn)
        {
            AppServices.MvxMessenger.Publish(new AddNewBornMessage(this) {Newborn = newBorn});
        }

        private void SetIsDestinationGroupVisible()
        {
            IsAlive = ConditionSelectedItem.Model == Condition.Alive;
        }

        protected override void ValidSaveButton()
        {
            // If the sex or the condition is not chosen, saving is off. A live female also needs a
            // non-blank id and a chosen group. Every other combination enables save, so an alive
            // newborn that is not female and has a blank id can still be saved.
            if (_sexSelectedItem?.Model == null || _conditionSelectedItem?.Model == null)
            {
                IsSaveButtonEnabled = false;
            }
            else if (_sexSelectedItem.Model == Sex.Female && _conditionSelectedItem.Model == Condition.Alive)
            {
                IsSaveButtonEnabled = !string.IsNullOrWhiteSpace(IdNumber)
                                      && GroupSelectedItem?.Model != null;
            }
            else
            {
                IsSaveButtonEnabled = true;
            }
        }

        protected override async Task OnSaveCommand()
        {
            // This awaits a task that has already completed, so the method continues without
            // yielding until OnGoBackCommand.
            await Task.FromResult(0);
            _newBorn.AnimalName = IdNumber;            
            _newBorn.ORN = OrnNumber;
            _newBorn.Sex = SexSelectedItem.Model;
            _newBorn.Condition = ConditionSelectedItem.Model;

            // DestinationGroup is overwritten only when a group is selected. Otherwise the record
            // keeps its earlier value.
            if (_groupSelectedItem?.Model != null)
            {
                _newBorn.DestinationGroup = _groupSelectedItem.Model.Id;
            }

            RaiseNewBornlMessage(_newBorn);
            await OnGoBackCommand();
        }

        /// <summary>
        /// These are no-ops because the page loads no metadata and sends no refresh. Its result
        /// travels only through AddNewBornMessage.
        /// </summary>
        protected override void SetMetaData<T>(T res) { }

        protected override void RaiseRefreshMessage()
        {
        }

        public override void OnDestroy()
        {
            // Drops the references to the lists, the selections and the record. The commands and
            // string fields are kept.
            base.OnDestroy();
            _conditionItemsSource = null;
            _conditionSelectedItem = null;
            _groupSelectedItem = null;
            _groupsItemsSource = null;
            _newBorn = null;
            _sexItemsSource = null;
            _sexSelectedItem = null;
        }
    }
}
