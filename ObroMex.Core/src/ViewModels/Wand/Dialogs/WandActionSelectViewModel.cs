/*
 * Shows a dialog that lists wand actions and passes the chosen one to WandActionHelper. The list
 * is copied into an observable collection when the dialog is built. Picking an item runs
 * ActionSelectedCommand, which awaits WandActionHelper.SetNewAction and then raises OnDismiss so
 * the host can close the dialog.
 */
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Wand;
using ObroMex.Core.Resources;
using MvvmCross.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.Wand.Dialogs
{
    public class WandActionSelectViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        private ObservableCollection<WandActionModel> _actionsCollection;
        private ICommand _actionSelectedCommand;

        public delegate void DismissDelegate();
        public event DismissDelegate OnDismiss;

        public ObservableCollection<WandActionModel> ActionsCollection
        {
            get => _actionsCollection;
            set => SetProperty(ref _actionsCollection, value);
        }

        public ICommand ActionSelectedCommand => _actionSelectedCommand ??= new MvxAsyncCommand<WandActionModel>(OnActionSelected);

        public WandActionSelectViewModel(List<WandActionModel> actionsList)
        {
            Title = TextSource["WandAction_Title"];
            ActionsCollection = new ObservableCollection<WandActionModel>(actionsList);
        }

        /// <summary>
        /// OnDismiss is raised only after SetNewAction finishes; if that call throws, the event
        /// never fires and the dialog stays open.
        /// </summary>
        private async Task OnActionSelected(WandActionModel selectedAction)
        {
            await WandActionHelper.SetNewAction(selectedAction);
            OnDismiss?.Invoke();
        }
    }
}
