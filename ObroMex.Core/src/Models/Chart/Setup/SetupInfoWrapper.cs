/*
 * Bindable wrapper around a SetupInfoModel for one setup list row. It copies the model's flags at
 * construction, adds display fields, and writes selection changes back into the model. Taps go
 * through SelectedCommand, which toggles IsSelected only for removable rows. The IsSelected setter
 * first calls the RefreshSelectedState callback and then checks CanBeSelected to decide whether
 * the change reaches the model.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Windows.Input;

namespace ObroMex.Core.Models.Chart.Setup
{
    public class SetupInfoWrapper : MvxNotifyPropertyChanged
    {
        #region Fields

        private bool _isRemovable;
        private bool _canBeUnselected = true;
        private bool _isVisible;
        private bool _isSelected;
        private string _iconName;
        private string _tintColor;
        private string _title;
        private string _iconCheck;
        private ICommand _selectedCommand;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// infoModel must not be null. RefreshSelectedState is still unset here, so the initial
        /// IsSelected assignment skips the callback. Because CanBeSelected defaults to true, it
        /// writes the same value back to the model.
        /// </summary>
        public SetupInfoWrapper(SetupInfoModel infoModel)
        {
            InfoModel = infoModel;
            IsSelected = InfoModel.IsSelected;
            IsRemovable = InfoModel.IsRemovable;
            IsVisible = infoModel.IsVisible;
            IconCheck = "checkbox_checked";
        }

        #endregion Constructor

        public Action RefreshSelectedState { get; set; }

        public bool CanBeSelected
        {
            get => _canBeUnselected;
            set => SetProperty(ref _canBeUnselected, value);
        }

        public SetupInfoModel InfoModel { get; }

        public string Key { get; set; }

        public bool IsRemovable
        {
            get => _isRemovable;
            set => SetProperty(ref _isRemovable, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        /// <summary>
        /// When CanBeSelected is false, the stored value becomes the opposite of the requested one
        /// and the model is not written; for example, requesting false leaves it true. A change
        /// notification is raised on every assignment, whether or not the value changed.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                RefreshSelectedState?.Invoke();

                _isSelected = value;

                if (CanBeSelected) InfoModel.IsSelected = _isSelected;
                else _isSelected = !_isSelected;

                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public string IcomName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        public string TintColor
        {
            get => _tintColor;
            set => SetProperty(ref _tintColor, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string IconCheck
        {
            get => _iconCheck;
            set => SetProperty(ref _iconCheck, value);
        }

        public ICommand SelectedCommand
        {
            get
            {
                // Created on first access and reused after that.
                _selectedCommand = _selectedCommand ?? new MvxCommand(OnSelectedCommand);
                return _selectedCommand;
            }
        }

        private void OnSelectedCommand()
        {
            if (!IsRemovable) return;
            IsSelected = !IsSelected;
        }
    }
}
