/*
 * Represents a selectable shift with a title and an id. Each property raises a change notification
 * through SetProperty, so bound views update when the title, id or selection changes.
 */
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.SortingGate
{
    public class ShiftItem : MvxNotifyPropertyChanged
    {
        #region PrivateProperties
        private string _title;
        private int _shiftId;
        private bool _isSelected;
        #endregion

        #region Properties

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public int ShiftId
        {
            get => _shiftId;
            set => SetProperty(ref _shiftId, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        #endregion
    }
}
