using MvvmCross.Droid.Support.V4;
using MvvmCross.ViewModels;

namespace ObroMex.Droid.CustomControls.Dialogs
{
    /// <summary>
    /// Dialog fragment that keeps no show state of its own (unlike BaseMvxDailogFragment's IsShow
    /// and NeedToCloseDialog): callers make a new one for every showing and it closes itself.
    /// </summary>
    public class StatelessDialogFragment<TViewModel> : MvxDialogFragment<TViewModel> where TViewModel : class, IMvxViewModel
    {
    }
}
