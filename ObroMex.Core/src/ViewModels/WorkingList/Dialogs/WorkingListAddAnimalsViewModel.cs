/*
 * Drives a dialog that adds an animal-based entry to a working list or edits an existing one, and
 * hands the result to the parent of type T through AddItem or EditItem. The constructor picks New
 * or Edit mode from whether an item is passed. When the view is created, the animal search
 * entities are loaded and wrapped in an autocomplete model, and its text changes recolor the apply
 * button. In Edit mode the stored animal is then preselected. Applying looks up the typed text
 * among the loaded animals, builds or updates the item and raises OnDismiss.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Search;
using ObroMex.Core.Models.WorkingList;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.WorkingList.Dialogs
{
    public class WorkingListAddAnimalsViewModel<T> : BaseViewModel<InitParams>, IDialogViewModel where T : IWorkingListAddClient
    {
        #region Events  
        public delegate void HideKeyboardDelegate();
        public delegate void DismissDialogDelegate();

        public event HideKeyboardDelegate OnHideKeyboard;
        public event DismissDialogDelegate OnDismiss;
        #endregion

        #region Private
        #region Variables
        /// <summary>
        /// Set once in the constructor; decides whether OnApply builds a new item or updates
        /// WorkingListItem.
        /// </summary>
        private readonly ViewMode _viewMode;

        /// <summary>
        /// Holds only entities flagged IsAnimal and stays null until loading succeeds, which is why
        /// TrySelectAnimal reads it through a null check.
        /// </summary>
        private List<SearchEntity> _animalsSource;
        private T _parent;
        #endregion

        #region Fields
        private AutoCompleteSearchModel<string> _animalIdAutoCompleteSearchModel;
        /// <summary>
        /// Starts with the disabled color; SetApplyButtonIsEnable switches between this value and
        /// the enabled one.
        /// </summary>
        private string _applyButtonBackground = "#D1EBF7";
        private ICommand _applyCommand;
        #endregion
        #endregion

        #region Public

        #region Variables
        #endregion

        #region Properties
        /// <summary>
        /// Null in New mode; in Edit mode it holds workingListItem.Copy(), which OnApply updates
        /// and passes to EditItem.
        /// </summary>
        public WorkingListItemModel WorkingListItem { get; }
        /// <summary>
        /// True between ViewAppeared and ViewDisappeared.
        /// </summary>
        public bool IsOpen { get; private set; }

        public AutoCompleteSearchModel<string> AnimalIdAutoCompleteSearchModel
        {
            get => _animalIdAutoCompleteSearchModel;
            set => SetProperty(ref _animalIdAutoCompleteSearchModel, value);
        }

        public WorkingListBeepsViewModel WorkingListBeepsViewModel { get; set; }

        public string ApplyButtonBackground
        {
            get => _applyButtonBackground;
            set => SetProperty(ref _applyButtonBackground, value);
        }

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public ICommand ApplyCommand => _applyCommand ?? (_applyCommand = new MvxCommand(OnApply));

        #endregion
        #endregion
        public WorkingListAddAnimalsViewModel(T parent, WorkingListItemModel workingListItem)
        {
            _parent = parent;

            int numberOfBeeps;
            // A null item means New mode, starting at one beep with a disabled-looking apply
            // button because no animal is chosen yet.
            if (workingListItem == null)
            {
                _viewMode = ViewMode.New;
                numberOfBeeps = 1;
                SetApplyButtonIsEnable(false);
            }
            else
            {
                _viewMode = ViewMode.Edit;
                WorkingListItem = workingListItem.Copy();
                numberOfBeeps = WorkingListItem.NumberOfBeeps;
                // The edited item already names an animal, so the button starts in its enabled
                // color.
                SetApplyButtonIsEnable(true);
            }

            // Seeded with the starting count; OnApply reads NumberOfBeeps back from it.
            WorkingListBeepsViewModel = new WorkingListBeepsViewModel(numberOfBeeps);
        }

        /// <summary>
        /// Loading must finish before TrySelectAnimal, because the selection needs both the search
        /// model and _animalsSource; base.ViewCreated runs only after both steps.
        /// </summary>
        public override async void ViewCreated()
        {
            await InitAnimalCompleteSearchModel();

            if (WorkingListItem != null)
            {
                TrySelectAnimal(WorkingListItem.AnimalName);
            }

            base.ViewCreated();
        }

        public override void OnDestroy()
        {
            // Detaches the handlers attached in InitAnimalCompleteSearchModel; skipped when
            // loading never created the model.
            base.OnDestroy();
            if (AnimalIdAutoCompleteSearchModel != null)
            {
                AnimalIdAutoCompleteSearchModel.TextChanged -= AnimalIdAutoCompleteSearchModel_TextChanged;
                AnimalIdAutoCompleteSearchModel.SelectedItemChanged -= AnimalIdAutoCompleteSearchModel_SelectedItemChanged;
            }
        }
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            IsOpen = true;
        }
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            IsOpen = false;
        }

        private async Task InitAnimalCompleteSearchModel()
        {
            var searchEntities = await AppServices.DataService.GetSearchEntities();

            // On an error or empty result, neither _animalsSource nor the search model is set and
            // no handlers are attached.
            if (!searchEntities.HasError && searchEntities.HasData)
            {
                _animalsSource = searchEntities.Data?.Result?
                    .Where(e => e.IsAnimal)
                    .Select(e => e)
                    .ToList();

                // Uses prefix matching, and each suggestion's Model is the entity name, so both
                // selection and typed text are compared against EntityName.
                AnimalIdAutoCompleteSearchModel = new AutoCompleteSearchModel<string>(true)
                {
                    SelectedItem = null,
                    Text = null,
                    Mode = SearchMode.StartWith,
                    SuggestionsList = SearchHelper.GetSearchSuggestions(_animalsSource, s => s.EntityName)
                        .Select(s => new SelectItemModel<string>
                        {
                            Caption = s.Caption,
                            Model = s.Model.EntityName,
                            Index = s.Index
                        }).ToList()
                };

                AnimalIdAutoCompleteSearchModel.TextChanged += AnimalIdAutoCompleteSearchModel_TextChanged;
                AnimalIdAutoCompleteSearchModel.SelectedItemChanged += AnimalIdAutoCompleteSearchModel_SelectedItemChanged;
            }
        }

        private void AnimalIdAutoCompleteSearchModel_SelectedItemChanged(SelectItemModel<string> item)
        {
            // A cleared selection leaves the keyboard alone; a real one hides it through the
            // application provider and also tells the view through OnHideKeyboard.
            if (item != null)
            {
                AppServices.ApplicationProvider.HideKeyBoard();
                OnHideKeyboard?.Invoke();
            }
        }
        private void AnimalIdAutoCompleteSearchModel_TextChanged(string text)
        {
            AnimalIdAutoCompleteSearchModel.SearchTerm = text;

            SearchEntity searchEntity = null;
            // Requires an exact, case-sensitive match: typing "12" for an animal named "123" keeps
            // the button disabled until the full name is typed.
            if (!string.IsNullOrEmpty(text))
            {
                searchEntity = _animalsSource.FirstOrDefault(entity => entity.EntityName == text);
            }

            SetApplyButtonIsEnable(searchEntity != null);
        }

        private void TrySelectAnimal(string text)
        {
            // Selects nothing if the stored name is no longer among the loaded animals.
            var searchEntity = _animalsSource?.FirstOrDefault(searchEntity => searchEntity.EntityName == text);
            if (searchEntity != null)
            {
                // The handler is detached around SelectModel, so this programmatic selection does
                // not run the TextChanged logic; the button is already enabled in Edit mode.
                AnimalIdAutoCompleteSearchModel.TextChanged -= AnimalIdAutoCompleteSearchModel_TextChanged;
                AnimalIdAutoCompleteSearchModel.SelectModel(searchEntity.EntityName);
                AnimalIdAutoCompleteSearchModel.TextChanged += AnimalIdAutoCompleteSearchModel_TextChanged;
            }
        }

        private void OnApply()
        {
            // Empty text, or text that matches no loaded animal name exactly, ends here without
            // adding, editing or dismissing.
            if (string.IsNullOrEmpty(AnimalIdAutoCompleteSearchModel?.Text))
            {
                return;
            }

            var animalSearchEntity = _animalsSource.FirstOrDefault(entity => entity.EntityName == AnimalIdAutoCompleteSearchModel.Text);
            if (animalSearchEntity == null) return;

            switch (_viewMode)
            {
                case ViewMode.New:
                    // The new item gets its own beeps view model, built from the count, instead of
                    // sharing the dialog's.
                    _parent?.AddItem(new WorkingListItemModel
                    {
                        AnimalId = animalSearchEntity.EntityId,
                        AnimalName = animalSearchEntity.EntityName,
                        BasedOn = WorkingListItemBasedOn.Animal,
                        NumberOfBeeps = WorkingListBeepsViewModel.NumberOfBeeps,
                        WorkingListBeepsViewModel = new WorkingListBeepsViewModel(WorkingListBeepsViewModel.NumberOfBeeps)
                    });
                    break;
                case ViewMode.Edit:
                    // The copy is updated field by field, given a fresh beeps view model, and only
                    // then passed to EditItem.
                    WorkingListItem.NumberOfBeeps = WorkingListBeepsViewModel.NumberOfBeeps;
                    WorkingListItem.AnimalId = animalSearchEntity.EntityId;
                    WorkingListItem.AnimalName = animalSearchEntity.EntityName;
                    WorkingListItem.WorkingListBeepsViewModel = new WorkingListBeepsViewModel(WorkingListItem.NumberOfBeeps);
                    _parent?.EditItem(WorkingListItem);
                    break;
            }
            
            // Reached only after an add or edit, so an invalid entry keeps the dialog open.
            OnDismiss?.Invoke();
        }

        private void SetApplyButtonIsEnable(bool isEnable)
        {
            // Changes only the color; OnApply checks the text against the loaded animals again.
            ApplyButtonBackground = isEnable ? "#1999D6" : "#D1EBF7";
        }
    }
}
