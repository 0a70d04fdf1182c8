/*
 * A dialog that only holds two caller-supplied callbacks, one for starting a new action and one
 * for resuming the current one. The view decides which to invoke.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.Wand.Dialogs
{
    public class WandResumeActionViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        public readonly Func<Task> BeginNewAction;
        public readonly Func<Task> ResumeAction;

        public WandResumeActionViewModel(Func<Task> beginNewAction, Func<Task> resumeAction)
        {
            BeginNewAction = beginNewAction;
            ResumeAction = resumeAction;
        }
    }
}
