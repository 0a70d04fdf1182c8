/*
 * Two-button dialog model that exposes text, title and colour strings for binding, and runs the
 * yes or no async callback supplied at construction when the matching command executes. The no
 * callback is optional. Either command does nothing when its callback is null, so a dialog built
 * with only a yes action gives a no button that just runs nothing. Callbacks are awaited, so their
 * failures reach the command.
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
    public class YesNoDialogViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        private readonly Func<Task> _yesFunction;
        private readonly Func<Task> _noFunction;

        private string _dialogTextColor;
        private string _yesButtonColor;
        private string _noButtonColor;
        private string _dialogTitle;
        private string _dialogText;
        private string _dialogSecondText;
        private ICommand _yesCommand;
        private ICommand _noCommand;

        public string DialogTextColor { get => _dialogTextColor; set => SetProperty(ref _dialogTextColor, value); }

        public string YesButtonColor { get => _yesButtonColor; set => SetProperty(ref _yesButtonColor, value); }

        public string NoButtonColor { get => _noButtonColor; set => SetProperty(ref _noButtonColor, value); }

        public string DialogTitle { get => _dialogTitle; set => SetProperty(ref _dialogTitle, value); }
        
        public string DialogText { get => _dialogText; set => SetProperty(ref _dialogText, value); }

        public string DialogSecondText { get => _dialogSecondText; set => SetProperty(ref _dialogSecondText, value); }


        /// <summary>
        /// Both commands are created lazily, once each, and reused on later reads.
        /// </summary>
        public ICommand YesCommand => _yesCommand ?? (_yesCommand = new MvxAsyncCommand(OnYesCommand));

        public ICommand NoCommand => _noCommand ?? (_noCommand = new MvxAsyncCommand(OnNoCommand));
        

        /// <summary>
        /// The no callback defaults to null for dialogs where declining needs no action.
        /// </summary>
        public YesNoDialogViewModel(Func<Task> yesFunction, Func<Task> noFunction = null)
        {
            _yesFunction = yesFunction;
            _noFunction = noFunction;
        }


        private async Task OnYesCommand()
        {
            if (_yesFunction != null)
            {
                await _yesFunction.Invoke();
            }
        }

        /// <summary>
        /// Has no effect when no callback was given.
        /// </summary>
        private async Task OnNoCommand()
        {
            if (_noFunction != null)
            {
                await _noFunction.Invoke();
            }
        }
    }
}
