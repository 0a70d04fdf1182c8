/*
 * Holds one entry of a filter checklist, with a bindable title and selection state. Running
 * SelectCommand only passes the item itself to OnSelectDelegate, so whoever owns the list decides
 * what a selection does.
 */
using System;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.Filters
{
    public class FilterCheckListItem : MvxNotifyPropertyChanged
    {
        private bool _isSelected;
        private string _title;
        private MvxCommand _selectCommand;

        public Action<FilterCheckListItem> OnSelectDelegate { get; set; }
        public bool IsDefualt { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
        public string Key { get; set; }
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        /// <summary>
        /// Built on first read and then reused, so every binding gets the same command instance.
        /// </summary>
        public ICommand SelectCommand => _selectCommand ?? (_selectCommand = new MvxCommand(OnSelect));


        private void OnSelect()
        {
            OnSelectDelegate?.Invoke(this);
        }
    }
}
