/*
 * Wraps an autocomplete search model in two modes. The SetList overload taking an Action<T>
 * listens for item selection and saves the selected model. The overload taking an Action<string>
 * listens for typed text, allows an empty selection and saves the display text. The item selected
 * when SetList ran is kept as the baseline for cancel and for the save flag. Dispose unhooks the
 * handlers, disposes the search model and drops the callbacks.
 */
using System;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.Properties
{
    public class PropertySearchWrapper<T> : PropertyWrapperBase where T : class
    {
        /// <summary>
        /// True only in the string mode. It decides which callback OnSaveCommand uses.
        /// </summary>
        bool _allowEmptySeletion;
        Action<T> _setValue;
        Action<string> _setValueString;
        AutoCompleteSearchModel<T> _search;
        Predicate<T> _comparer;
        SelectItemModel<T> _originalSelectedItem;

        public AutoCompleteSearchModel<T> Search
        {
            get => _search;
            set => SetProperty(ref _search, value);
        }

        public void SetList(AutoCompleteSearchModel<T> search, Action<T> setValue, Predicate<T> comparer = null)
        {
            _allowEmptySeletion = false;
            _setValue = setValue;
            Search = search;
            _comparer = comparer;
            // Removing before adding keeps the handler from being attached twice if SetList runs
            // again on the same model. The text handler of the other mode is detached.
            Search.SelectedItemChanged -= Search_SelectedItemChanged;
            Search.SelectedItemChanged += Search_SelectedItemChanged;
            Search.TextChanged -= Search_TextChange;
            // The selection at setup time is the baseline for cancel and for the save checks in
            // both handlers.
            _originalSelectedItem = search.SelectedItem;
            // This only changes the flag when a comparer was given.
            ValidSaveButton();
        }

        public void SetList(AutoCompleteSearchModel<T> search, Action<string> setValue, Predicate<T> comparer = null)
        {
            _allowEmptySeletion = true;
            _setValueString = setValue;
            Search = search;
            _comparer = comparer;
            Search.SelectedItemChanged -= Search_SelectedItemChanged;
            Search.TextChanged -= Search_TextChange;
            Search.TextChanged += Search_TextChange;
            _originalSelectedItem = search.SelectedItem;
            ValidSaveButton();
        }
        public void SetValue(string value)
        {
            // Empty text is stored as null, so an empty field matches the null caption of a
            // missing starting item in the text handler.
            DisplayValue = value == string.Empty ? null : value;
        }
        private void Search_TextChange(string text)
        {
            SetValue(text);
            // Save is on while the typed text differs from the starting item's caption. With no
            // starting item, any non-empty text enables it.
            IsSaveEnabled = _originalSelectedItem?.Caption != this.DisplayValue;
        }

        private void Search_SelectedItemChanged(SelectItemModel<T> item)
        {
            DisplayValue = Search.Text ?? string.Empty;
            // Save is on when the chosen item differs from the starting one and is either non-null
            // or paired with an empty text field. A null item while text is still typed keeps save
            // off.
            IsSaveEnabled = (DisplayValue == string.Empty || item != null) && item != _originalSelectedItem;
        }

        public override PropertyWrapperType PropertyType
        {
            get { return PropertyWrapperType.Search; }
        }

        protected override void OnCancelCommand()
        {
            // Without a search model there is nothing to restore, and the base cancel is skipped
            // as well.
            if (Search == null)
            {
                return;
            }
            // This reselects the starting model, or null when there was none, and restores its
            // caption. Only the Action<T> callback is invoked, so the string mode reports nothing
            // on cancel.
            Search.SelectModel(_originalSelectedItem?.Model);
            DisplayValue = _originalSelectedItem?.Caption;

            _setValue?.Invoke(_originalSelectedItem?.Model);

            base.OnCancelCommand();
        }
        protected override void ValidSaveButton()
        {
            if (_comparer != null)
            {
                // The comparer receives the currently selected model, or null when nothing is
                // selected, and its answer alone sets the flag.
                IsSaveEnabled = _comparer(_search?.SelectedItem?.Model);
            }
        }

        protected override void OnSaveCommand()
        {
            if (_allowEmptySeletion)
            {
                // This passes DisplayValue, which is null when the text was cleared.
                _setValueString?.Invoke(DisplayValue);
            }
            else
            {
                _setValue?.Invoke(Search.SelectedItem?.Model);
            }
            base.OnSaveCommand();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (Search != null)
            {
                // Handlers are removed before the model is disposed, so it no longer calls back
                // into this wrapper.
                Search.SelectedItemChanged -= Search_SelectedItemChanged;
                Search.TextChanged -= Search_TextChange;
                Search.Dispose();
                Search = null;
            }
            _setValue = null;
            _comparer = null;
        }
    }
}
