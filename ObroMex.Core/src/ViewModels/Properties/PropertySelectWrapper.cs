/*
 * Lets the user pick one item from a list. SetList loads the list, the selected item, the callback
 * and the starting item. Every change of SelectedItem refreshes the display caption and the save
 * flag. Save reports the chosen model and cancel reports the starting model, in each case only
 * when that item is non-null.
 */
using System;
using System.Collections.Generic;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.Properties
{
    public class PropertySelectWrapper<T> : PropertyWrapperBase
    {
        Action<T> _setValue;
        List<SelectItemModel<T>> _itemsSource;
        SelectItemModel<T> _selectedItem;
        /// <summary>
        /// Baseline for cancel and for the save flag. It is set by SetList.
        /// </summary>
        protected SelectItemModel<T> _originalSeletedItem;

        public override PropertyWrapperType PropertyType => PropertyWrapperType.Select;

        public List<SelectItemModel<T>> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        public SelectItemModel<T> SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                // A null item clears the display text.
                DisplayValue = _selectedItem?.Caption;
                ValidSaveButton();
            }
        }

        public void SetValue(string value)
        {
            DisplayValue = value;
        }

        public void SetList(List<SelectItemModel<T>> itemsSource, SelectItemModel<T> selectedItem, Action<T> setValue)
        {
            ItemsSource = itemsSource;
            // The check run by this setter still compares against the previous starting item. The
            // ValidSaveButton call below recomputes it against the new one.
            SelectedItem = selectedItem;
            _setValue = setValue;
            _originalSeletedItem = selectedItem;
            ValidSaveButton();
        }

        protected override void OnSaveCommand()
        {
            if (SelectedItem != null)
            {
                _setValue?.Invoke(SelectedItem.Model);
            }
            base.OnSaveCommand();
        }

        protected override void OnCancelCommand()
        {
            // Going back to the starting item also turns save off through the setter.
            SelectedItem = _originalSeletedItem;
            if (_originalSeletedItem != null)
            {
                _setValue?.Invoke(_originalSeletedItem.Model);
            }
            base.OnCancelCommand();
        }
        protected override void ValidSaveButton()
        {
            // Save is on whenever the selection is not the starting item, including when a
            // starting item is cleared to null.
            IsSaveEnabled = _originalSeletedItem != SelectedItem;
        }
        public override void Dispose()
        {
            base.Dispose();
            ItemsSource = null;
            _originalSeletedItem = null;
        }


    }
}
