/*
 * An empty dialog view model whose behaviour is entirely inherited from BaseViewModel.
 */
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.ViewModels.Wand.Dialogs
{
    public class WandUnsupportedActionViewModel: BaseViewModel<InitParams>, IDialogViewModel
    {
    }
}
