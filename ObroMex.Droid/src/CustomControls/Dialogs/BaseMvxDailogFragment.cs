using Android.Content;
using Android.Support.V4.App;
using MvvmCross.Droid.Support.V4;
using MvvmCross.ViewModels;

namespace ObroMex.Droid.CustomControls.Dialogs
{
    /// <summary>
    /// Dialog fragment that knows whether it is showing, so one instance can be shown again and
    /// again. IsShow is set by Show and cleared by any dismissal (code, Back or an outside tap).
    /// </summary>
    public class BaseMvxDailogFragment<TViewModel> : MvxDialogFragment<TViewModel> where TViewModel : class, IMvxViewModel
    {
        private bool _needToCloseDialog;

        public bool IsShow { get; private set; }

        /// <summary>
        /// Bound to the view model, which sets it to true to close the dialog.
        /// </summary>
        public bool NeedToCloseDialog
        {
            get => _needToCloseDialog;
            set
            {
                _needToCloseDialog = value;
                if (value && IsShow)
                {
                    Dismiss();
                }
            }
        }

        public override void Show(FragmentManager manager, string tag)
        {
            IsShow = true;
            base.Show(manager, tag);
        }

        public override int Show(FragmentTransaction transaction, string tag)
        {
            IsShow = true;
            return base.Show(transaction, tag);
        }

        public override void Dismiss()
        {
            IsShow = false;
            base.Dismiss();
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            IsShow = false;
            base.OnDismiss(dialog);
        }
    }
}
