/*
 * Bindable beep-count option holding a numeric value and a selection flag, each of which raises a
 * change notification when set.
 */
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.WorkingList
{
    public class WorkingListBeepItem : MvxNotifyPropertyChanged
    {
        private int _value;
        private bool _isSelected;

        public int Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
