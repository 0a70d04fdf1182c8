/*
 * Pairs a display name with one of three things to run: a dialog view model, a synchronous action
 * or an asynchronous task factory.
 */
using ObroMex.Core.Interfaces;
using System;
using System.Threading.Tasks;

namespace ObroMex.Core.Models.Settings
{
    public class DialogTesterModel
    {
        public IDialogViewModel Dialog { get; }
        public string Name { get; }
        public Action Action { get; }
        public Func<Task> Task { get; }

        /// <summary>
        /// Each constructor sets Name and exactly one payload. The other two stay null, so a caller
        /// must check which one is set before using it.
        /// </summary>
        public DialogTesterModel(IDialogViewModel dialog, string name)
        {
            Dialog = dialog;
            Name = name;
        }

        public DialogTesterModel(Action action, string name)
        {
            Action = action;
            Name = name;
        }

        public DialogTesterModel(Func<Task> task, string name)
        {
            Task = task;
            Name = name;
        }
    }
}
