/*
 * Backs a yes/no delete confirmation dialog. A constructor fixes its title, its text and the work
 * to run, and YesCommand runs that work when the user confirms. The work is an int-taking delete
 * delegate called with TaskId, a parameterless DialogFunction, or both. DeleteWorkingList awaits
 * DialogFunction first and then the delete delegate. Clear only zeroes TaskId and leaves both
 * delegates set.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.WorkingList.Dialogs
{
    public class DeleteDialogViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        private readonly Func<int, Task> _deleteFunction;

        private string _dialogTitle;
        public string DialogTitle
        {
            get { return _dialogTitle; }
            set { SetProperty(ref _dialogTitle, value); }
        }

        private string _dialogText;
        public string DialogText
        {
            get { return _dialogText; }
            set { SetProperty(ref _dialogText, value); }
        }

        private bool _hideParagraph2;
        public bool HideParagraph2
        {
            get { return _hideParagraph2; }
            set { SetProperty(ref _hideParagraph2, value); }
        }

        public int TaskId { get; private set; }

        private ICommand _yesCommand;
        public ICommand YesCommand
        {
            get
            {
                // Created once on first read, so bindings keep getting the same command instance.
                return _yesCommand ?? (_yesCommand = new MvxAsyncCommand(DeleteWorkingList));
            }
        }

        public Func<Task> DialogFunction { get; set; }

        public DeleteDialogViewModel(WorkingListType workingListType, int taskId, Func<int, Task> deleteFunction)
        {
            TaskId = taskId;
            _deleteFunction = deleteFunction;

            // Values other than Led and Wand leave DialogTitle and DialogText null.
            switch (workingListType)
            {
                case WorkingListType.Led:
                    DialogTitle = TextSource["DeleteLedWorkingListHeader"];
                    DialogText = TextSource["DeleteLedWorkingListParagraph1"];
                    break;
                case WorkingListType.Wand:
                    DialogTitle = TextSource["DeleteWorkingListHeader"];
                    DialogText = TextSource["DeleteWorkingListParagraph1"];
                    break;
            }
        }

        /// <summary>
        /// HideParagraph2 is only set by the string-based constructors; the enum one leaves it
        /// false.
        /// </summary>
        public DeleteDialogViewModel(string title, string text, int taskId, Func<int, Task> deleteFunction, bool hideParagraph2 = false)
        {
            TaskId = taskId;
            _deleteFunction = deleteFunction;
            DialogTitle = title;
            DialogText = text;
            HideParagraph2 = hideParagraph2;
        }

        /// <summary>
        /// TaskId stays 0 and _deleteFunction stays null here, so confirming only runs func.
        /// </summary>
        public DeleteDialogViewModel(string title, string text, Func<Task> func, bool hideParagraph2 = false)
        {
            DialogFunction = func;
            DialogTitle = title;
            DialogText = text;
            HideParagraph2 = hideParagraph2;
        }

        #region Actions

        /// <summary>
        /// Both delegates are awaited in sequence, so an exception from DialogFunction stops the
        /// delete delegate from running and reaches the async command.
        /// </summary>
        private async Task DeleteWorkingList()
        {
            if (DialogFunction != null)
            {
                await DialogFunction();
            }
            if (_deleteFunction != null)
            {
                await _deleteFunction?.Invoke(TaskId);
            }
        }

        #endregion

        public void Clear()
        {
            // A later Yes would call the delete delegate with 0.
            TaskId = 0;
        }
    }
}
