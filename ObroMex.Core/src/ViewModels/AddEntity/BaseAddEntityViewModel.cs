/*
 * Shared base for add-entity screens that holds the save button's enabled state, the error display
 * and lazily built save and close commands. Subclasses supply the save and close actions and
 * ValidSaveCommand, which is expected to set IsSaveCommandEnabeld. A failed save hands its parsed
 * error to SetErrorMessage, which stores the failures in ErrorsList, shows the translated text for
 * the first failure's key and lets subclasses move focus. Subclasses call ClearError on edits to
 * reset the message and the list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Errors;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.Models.Responses;
using MvvmCross.Commands;
using System.Linq;

namespace ObroMex.Core.ViewModels.AddEntity
{
    public abstract class BaseAddEntityViewModel : BaseViewModel<AddEntityModelArgs>
    {
        private bool _isSaveCommandEnabeld;
        private bool _hasError;
        private string _errorMessage;
        private ICommand _saveCommand;
        private ICommand _closeCommand;

        public bool IsSaveCommandEnabeld
        {
            get => _isSaveCommandEnabeld;
            set
            {
                _isSaveCommandEnabeld = value;
                RaisePropertyChanged(nameof(IsSaveCommandEnabeld));
            }
        }

        public bool HasError
        {
            get => _hasError;
            set => SetProperty(ref _hasError, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                // HasError follows ErrorMessage: any non-empty text turns it on and null or empty
                // text turns it off, so views can bind to either one.
                HasError = !string.IsNullOrEmpty(_errorMessage);
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }

        public List<ErrorModel> ErrorsList { get; set; }

        public ICommand SaveCommand
        {
            get
            {
                // Created on first access and reused, so bindings always get the same command
                // instance.
                _saveCommand = _saveCommand ?? new MvxAsyncCommand(OnSaveCommand);
                return _saveCommand;
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                // The lambda calls OnCloseCommand with its default, so a close from the view sends
                // the cancel analytic; subclasses can pass false to skip it.
                _closeCommand = _closeCommand ?? new MvxAsyncCommand(async () => await OnCloseCommand());
                return _closeCommand;
            }
        }

        protected abstract Task OnCloseCommand(bool sendAnalytic = true);
        protected abstract Task OnSaveCommand();
        protected virtual void FocuseSelectedIndex()
        {
        }
        protected abstract void ValidSaveCommand();

        /// <summary>
        /// Returns early when no error is shown, so the frequent calls from field setters do
        /// nothing. Otherwise the null message also turns HasError off through the ErrorMessage
        /// setter.
        /// </summary>
        protected void ClearError()
        {
            if (!HasError)
                return;
            ErrorMessage = null;
            ErrorsList.Clear();
        }

        protected void SetErrorMessage(ErrorModelResult error)
        {
            // Exceptions raised while building the message are logged and not rethrown.
            try
            {
                AppServices.ApplicationProvider.HideKeyBoard();
                var eroorMessage = string.Empty;

                if (error.IsNotNull() && error.Failures.IsNotNullOrEmpty())
                {
                    var errorItem = error?.Failures.FirstOrDefault();
                    ErrorsList = error.Failures;
                    // Only the first failure's key is translated for display, while the whole
                    // failure list is kept in ErrorsList.
                    eroorMessage = $"{ErrorHelper.GetErrorTypeTranslation(errorItem.Key)}{System.Environment.NewLine}";
                }
                else
                {
                    ErrorsList = new List<ErrorModel>();
                    // With no failures, a fresh empty list replaces ErrorsList and the translation
                    // is requested with a null key.
                    eroorMessage = $"{ErrorHelper.GetErrorTypeTranslation(null)}{System.Environment.NewLine}";
                }
                // Runs before the message is assigned, so any focus change happens before HasError
                // turns on.
                FocuseSelectedIndex();
                ErrorMessage = eroorMessage;
            }
            catch (System.Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
        }
    }
}
