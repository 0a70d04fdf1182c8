using Android.App;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Converters;
using ObroMex.Droid.Utiles;

namespace ObroMex.Droid.CustomControls.Dialogs
{
    /// <summary>
    /// Short toast that confirms a finished action: a text, with an icon when one is named, tinted
    /// when a colour is given.
    /// </summary>
    public class DoneToast
    {
        private readonly Activity _activity;
        private readonly string _text;
        private readonly string _iconName;
        private readonly string _tintColor;

        /// <summary>
        /// Uses the translated default text, with no icon and no tint.
        /// </summary>
        public DoneToast(Activity activity)
            : this(activity, TextSourceValueConverter.Instance.GetTranslation("General_DoneToast"), null, null)
        {
        }

        public DoneToast(Activity activity, string text, string iconName, string tintColor)
        {
            _activity = activity;
            _text = text;
            _iconName = iconName;
            _tintColor = tintColor;
        }

        public void Show()
        {
            // A null activity shows nothing. The view and the toast are built on the UI thread.
            _activity?.RunOnUiThread(() =>
            {
                var view = _activity.LayoutInflater.Inflate(Resource.Layout.toast_done, null);
                view.FindViewById<TextView>(Resource.Id.done_toast_text).Text = _text;

                var icon = view.FindViewById<ImageView>(Resource.Id.done_toast_icon);
                var iconId = AppThemeUtil.GetIconIdentifier(_iconName);
                // An id of 0 hides the icon. The tint applies only when an icon is shown.
                if (iconId == 0)
                {
                    icon.Visibility = ViewStates.Gone;
                }
                else
                {
                    icon.SetImageResource(iconId);
                    if (!string.IsNullOrEmpty(_tintColor))
                    {
                        icon.SetColorFilter(AppThemeUtil.GetAppColor(_tintColor));
                    }
                }

                var toast = new Toast(_activity) { View = view, Duration = ToastLength.Short };
                // The toast is centred on the screen with no offset.
                toast.SetGravity(GravityFlags.Center, 0, 0);
                toast.Show();
            });
        }
    }
}
