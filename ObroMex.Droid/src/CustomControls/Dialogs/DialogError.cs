using System;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Converters;
using ObroMex.Droid.Utiles;

namespace ObroMex.Droid.CustomControls.Dialogs
{
    /// <summary>
    /// Shared error message dialog: a title (optionally with an icon on its left), a body and an OK
    /// button. A new error replaces the one on screen.
    /// </summary>
    public class DialogError
    {
        /// <summary>
        /// One shared instance, so each Show can close the dialog that an earlier Show opened.
        /// </summary>
        private static DialogError _instance;

        private Dialog _dialog;

        public static DialogError Instance => _instance ?? (_instance = new DialogError());

        /// <summary>
        /// The fonts are asset paths and the image a drawable name; null keeps the defaults.
        /// </summary>
        public void Show(string title, string body, Activity activity, string titleFont = null, string bodyFont = null, string leftTitleImage = null)
        {
            // A null activity shows nothing. Dialogs are built and shown on the UI thread.
            activity?.RunOnUiThread(() =>
            {
                // The earlier dialog is closed even when the new one is not shown.
                _dialog?.Dismiss();
                _dialog = null;
                // A finishing activity cannot host a new dialog window.
                if (activity.IsFinishing)
                {
                    return;
                }

                var view = activity.LayoutInflater.Inflate(Resource.Layout.dialog_error, null);
                var titleView = view.FindViewById<TextView>(Resource.Id.error_dialog_title);
                var bodyView = view.FindViewById<TextView>(Resource.Id.error_dialog_body);
                var titleImage = view.FindViewById<ImageView>(Resource.Id.error_dialog_title_image);
                var okButton = view.FindViewById<Button>(Resource.Id.error_dialog_ok_button);

                titleView.Text = title;
                bodyView.Text = body;
                if (!string.IsNullOrEmpty(titleFont))
                {
                    titleView.SetTypeface(AppThemeUtil.GetFont(titleFont), TypefaceStyle.Normal);
                }
                if (!string.IsNullOrEmpty(bodyFont))
                {
                    bodyView.SetTypeface(AppThemeUtil.GetFont(bodyFont), TypefaceStyle.Normal);
                }

                // An id of 0 means no image: the image view is set to Gone and takes no space.
                var imageId = AppThemeUtil.GetIconIdentifier(leftTitleImage);
                if (imageId != 0)
                {
                    titleImage.SetImageResource(imageId);
                }
                else
                {
                    titleImage.Visibility = ViewStates.Gone;
                }

                var dialog = new Dialog(activity, Resource.Style.CustomDialogTheme);
                dialog.SetContentView(view);
                okButton.Text = TextSourceValueConverter.Instance.GetTranslation("OkGetIt");
                okButton.Click += (sender, e) => dialog.Dismiss();
                // Closing an older dialog fires its handler after a newer dialog is stored. Only a
                // match clears the field.
                dialog.DismissEvent += (sender, e) =>
                {
                    if (_dialog == dialog)
                    {
                        _dialog = null;
                    }
                };
                // The dialog is stored before Show, so the next call can close it.
                _dialog = dialog;
                dialog.Show();
            });
        }
    }
}
