/*
 * Dialog model that shows a title, a subtitle and a confirm label, and runs a caller-supplied
 * async callback when the confirm command executes. With a null callback, confirming does nothing.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using MvvmCross.Commands;
using Environment = System.Environment;

namespace ObroMex.Core.ViewModels.General
{
    public class ConfirmationDialogViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        private readonly Func<Task> _confirmationFunction;

        private string _dialogTitle;
        private string _dialogSubTitle;
        private string _confirmationTitle;
        private ICommand _confirmationCommand;

        public string DialogTitle { get => _dialogTitle; set => SetProperty(ref _dialogTitle, value); }

        public string DialogSubTitle { get => _dialogSubTitle; set => SetProperty(ref _dialogSubTitle, value); }

        public string ConfirmationTitle { get => _confirmationTitle; set => SetProperty(ref _confirmationTitle, value); }
        
        /// <summary>
        /// Created once on first access. Being an async command, it awaits the callback, so a
        /// callback failure surfaces through the command.
        /// </summary>
        public ICommand ConfirmationCommand => _confirmationCommand ?? (_confirmationCommand = new MvxAsyncCommand(OnConfirmationCommand));

        public ConfirmationDialogViewModel(Func<Task> confirmationFunction)
        {
            _confirmationFunction = confirmationFunction;
        }

        private async Task OnConfirmationCommand()
        {
            if (_confirmationFunction != null)
            {
                await _confirmationFunction.Invoke();
            }
        }
    }
}
