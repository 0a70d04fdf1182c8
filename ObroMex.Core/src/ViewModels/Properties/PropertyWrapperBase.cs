/*
 * Base for editable property rows. It holds a key, a numeric kind, a translated hint and title,
 * the display value, save-button flags, and save and cancel commands. Save forwards this wrapper
 * to the SaveAction callback set by its owner, and Cancel hides the keyboard. Subclasses provide
 * PropertyType and ValidSaveButton. Dispose drops SaveAction.
 */
using System;
using System.Windows.Input;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Details;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels.Properties
{
    public abstract class PropertyWrapperBase : MvxNotifyPropertyChanged, IDisposable
    {
        private string _hint;

        private string _dispalyTitle;
        private string _displayValue;
        private ICommand _cancelCommand;
        private ICommand _saveCommand;
        private bool _isSaveEnabled;
        private bool _hideSaveButton;
        private bool _isEditable;

        public string Key { get; set; }
        public NumericType IsNumeric { get; set; }

        /// <summary>
        /// The setter stores the translation of a localization key, not the raw text. A null or
        /// empty value is ignored, so the previous hint stays, and no change notification is
        /// raised.
        /// </summary>
        public string Hint
        {
            get => _hint;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _hint = GetTranslation(value);
                }
            }
        }

        private string GetTranslation(string key)
        {
            return TextSourceValueConverter.Instance.GetTranslation(key);
        }

        /// <summary>
        /// Takes a localization key and sets DisplayTitle to its translation.
        /// </summary>
        public void SetTitleKey(string key)
        {
            DisplayTitle = GetTranslation(key);
        }

        public string DisplayTitle
        {
            get => _dispalyTitle;
            set => SetProperty(ref _dispalyTitle, value);
        }

        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new MvxCommand(OnCancelCommand));

        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new MvxCommand(OnSaveCommand));

        public bool IsSaveEnabled
        {
            get => _isSaveEnabled;
            set
            {
                SetProperty(ref _isSaveEnabled, value);
            }
        }

        public bool HideSaveButton
        {
            get => _hideSaveButton;
            set => SetProperty(ref _hideSaveButton, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                SetProperty(ref _isEditable, value);
            }
        }

        /// <summary>
        /// Called with this wrapper when Save runs. A null value makes Save do nothing.
        /// </summary>
        public Action<PropertyWrapperBase> SaveAction { get; set; }

        public AnimalDetailModel Detail { get; set; }

        public abstract PropertyWrapperType PropertyType { get; }

        /// <summary>
        /// Subclasses decide when saving is allowed, typically by updating IsSaveEnabled.
        /// </summary>
        protected abstract void ValidSaveButton();

        /// <summary>
        /// Overrides can add checks before calling base to run SaveAction.
        /// </summary>
        protected virtual void OnSaveCommand()
        {
            SaveAction?.Invoke(this);
        }

        protected virtual void OnCancelCommand()
        {
            // Resolves the application provider on each call.
            Mvx.IoCProvider.Resolve<IApplicationProvider>().HideKeyBoard();
        }

        /// <summary>
        /// Clearing SaveAction releases the owner's callback after disposal.
        /// </summary>
        public virtual void Dispose()
        {
            SaveAction = null;
        }
    }
}
