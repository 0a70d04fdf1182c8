using Android.App;
using Android.Views;

namespace ObroMex.Droid.CustomControls.Dialogs
{
    /// <summary>
    /// An app-wide dialog that lives on the activity bound last with CreateDialog. Refresh shows or
    /// hides it on that activity's UI thread to match IsWanted; DestroyView lets the activity go.
    /// </summary>
    public abstract class ActivityBoundDialog
    {
        private Activity _activity;
        private Dialog _dialog;

        protected abstract bool IsWanted { get; }

        protected abstract int LayoutId { get; }

        public void CreateDialog(Activity activity)
        {
            DestroyView();
            _activity = activity;
            Refresh();
        }

        public void DestroyView()
        {
            _dialog?.Dismiss();
            _dialog = null;
            _activity = null;
        }

        /// <summary>
        /// Fills the newly inflated content before the dialog is shown.
        /// </summary>
        protected virtual void OnContentCreated(View content)
        {
        }

        protected void Refresh()
        {
            var activity = _activity;
            activity?.RunOnUiThread(() =>
            {
                // The activity may have been swapped or released while this waited for the UI thread.
                if (activity != _activity)
                {
                    return;
                }

                if (IsWanted && _dialog == null && !activity.IsFinishing)
                {
                    var content = activity.LayoutInflater.Inflate(LayoutId, null);
                    _dialog = new Dialog(activity, Resource.Style.CustomDialogTheme);
                    _dialog.SetContentView(content);
                    // It goes away only when the state it reports is over.
                    _dialog.SetCancelable(false);
                    _dialog.SetCanceledOnTouchOutside(false);
                    OnContentCreated(content);
                    _dialog.Show();
                }
                else if (!IsWanted && _dialog != null)
                {
                    _dialog.Dismiss();
                    _dialog = null;
                }
            });
        }
    }
}
