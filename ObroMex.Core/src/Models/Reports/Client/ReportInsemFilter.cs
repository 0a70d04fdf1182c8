/*
 * A bindable filter toggle for a report. Selecting it calls the button-state and filter callbacks
 * only while the filter is enabled. Reset returns it to a hidden, unselected state.
 */
using System;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Models.Reports.Client
{
    public class ReportInsemFilter : MvxNotifyPropertyChanged
    {
        private bool _isSelected;
        private bool _isVisible;
        private string _title;
        private bool _isEnabeld;

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Returning early on an unchanged value keeps the callbacks from firing twice for
                // the same state.
                if (_isSelected == value)
                {
                    return;
                }

                SetProperty(ref _isSelected, value);

                // When the filter is disabled the value still changes and bindings are notified,
                // but neither callback is called.
                if (IsEnabeld)
                {
                    ButtonState?.Invoke(_isSelected);
                    FilterAction?.Invoke(_isSelected);
                }
            }
        }

        public bool IsEnabeld
        {
            get => _isEnabeld;
            set => SetProperty(ref _isEnabeld, value);
        }

        public Action<bool> FilterAction { get; set; }
        public bool IsInitialised { get; set; }
        public Action<bool> ButtonState { get; set; }

        public void Reset()
        {
            // FilterAction is cleared before IsSelected changes, so resetting a selected, enabled
            // filter calls ButtonState with false but not the old filter action.
            FilterAction = null;
            IsVisible = false;
            IsSelected = false;
            Title = "";
        }
    }
}
