using Android.Views;
using Android.Widget;
using ObroMex.Core.Converters;

namespace ObroMex.Droid.CustomControls.Dialogs
{
    /// <summary>
    /// The no-connection notice: Start shows it and Stop takes it away.
    /// </summary>
    public class NetworkErrorDialog : ActivityBoundDialog
    {
        private static NetworkErrorDialog _instance;

        /// <summary>
        /// Volatile, so a value written on one thread is seen by the next read on another.
        /// </summary>
        private volatile bool _isOffline;

        public static NetworkErrorDialog Instance => _instance ?? (_instance = new NetworkErrorDialog());

        protected override bool IsWanted => _isOffline;

        protected override int LayoutId => Resource.Layout.dialog_network_error;

        public void Start()
        {
            // Start and Stop only set the flag; Refresh then shows or hides the dialog to match
            // it.
            _isOffline = true;
            Refresh();
        }

        public void Stop()
        {
            _isOffline = false;
            Refresh();
        }

        protected override void OnContentCreated(View content)
        {
            content.FindViewById<TextView>(Resource.Id.network_error_text).Text =
                TextSourceValueConverter.Instance.GetTranslation("NewtWorkErrorView_NoInternet");
        }
    }
}
