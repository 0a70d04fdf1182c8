/*
 * Bindable menu entry. Every property except IsSuspend raises a change notification through
 * SetProperty, so a view can restyle or retitle the item in place. An entry can name a view model
 * type, carry Parameters, or hold a NavigationAction delegate; which of these is used is left to
 * the code that reads the entry. IsSuspend is a plain property and raises no notification when it
 * changes.
 */
using MvvmCross.ViewModels;
using System;

namespace ObroMex.Core.Models.Infra
{
    public class MenuItemModel : MvxNotifyPropertyChanged
    {

        public bool IsSuspend { get; set; }

        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetProperty(ref _title, value);
            }
        }

        private string _secondaryInfoTitle;
        public string SecondaryInfoTitle
        {
            get
            {
                return _secondaryInfoTitle;
            }
            set
            {
                SetProperty(ref _secondaryInfoTitle, value);
            }
        }

        /// <summary>
        /// Holds a Type, not an instance; whatever reads the entry decides how to create it or
        /// navigate to it.
        /// </summary>
        private Type _viewModelType;
        public Type ViewModelType
        {
            get
            {
                return _viewModelType;
            }
            set
            {
                SetProperty(ref _viewModelType, value);
            }
        }

        private string _iconName;
        public string IconName
        {
            get
            {
                return _iconName;
            }
            set
            {
                SetProperty(ref _iconName, value);
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                SetProperty(ref _isSelected, value);
            }
        }

        /// <summary>
        /// Set from outside; the entry does not work out its own position in a list.
        /// </summary>
        private bool _isLastItem;
        public bool IsLastItem
        {
            get
            {
                return _isLastItem;
            }
            set
            {
                SetProperty(ref _isLastItem, value);
            }
        }

        private string _color;
        public string Color
        {
            get
            {
                return _color;
            }
            set
            {
                SetProperty(ref _color, value);
            }
        }

        /// <summary>
        /// Typed as object, so the receiver must cast it to the type it expects.
        /// </summary>
        private object _parameters;
        public object Parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                SetProperty(ref _parameters, value);
            }
        }

        /// <summary>
        /// Stored only; this class never invokes the delegate.
        /// </summary>
        private Action _navigationAction;
        public Action NavigationAction
        {
            get
            {
                return _navigationAction;
            }
            set
            {
                SetProperty(ref _navigationAction, value);
            }
        }
    }
}
