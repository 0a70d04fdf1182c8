/*
 * Holds the title, message and optional button of an error dialog; the constructor fills every
 * value, and afterwards only the text and visibility properties can change.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.Wand.Dialogs
{
    /// <summary>
    /// Error dialog data; the button runs ButtonAction and is shown only when ButtonIsVisible is
    /// true.
    /// </summary>
    public class WandErrorDialogViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        /// <summary>
        /// A readonly field rather than a property, so it can be set only in the constructor and
        /// nothing can replace the action afterwards.
        /// </summary>
        public readonly Func<Task> ButtonAction;

        private string _errorTitle;
        public string ErrorTitle
        {
            get => _errorTitle;
            set => SetProperty(ref _errorTitle, value);
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        private string _buttonText;
        public string ButtonText
        {
            get => _buttonText;
            set => SetProperty(ref _buttonText, value);
        }

        private bool _buttonIsVisible;
        public bool ButtonIsVisible
        {
            get => _buttonIsVisible;
            set => SetProperty(ref _buttonIsVisible, value);
        }

        /// <summary>
        /// buttonIsVisible defaults to true, so a caller who omits it gets a visible button. Each
        /// value except ButtonAction is assigned through its property setter, so SetProperty runs
        /// for it.
        /// </summary>
        public WandErrorDialogViewModel(string title, string errorMessage, Func<Task> buttonAction, string buttonText, bool buttonIsVisible = true)
        {
            ErrorTitle = title;
            ErrorMessage = errorMessage;
            ButtonAction = buttonAction;
            ButtonText = buttonText;
            ButtonIsVisible = buttonIsVisible;
        }
    }
}
