/*
 * Shared singleton that shows a non-cancelable premium-trial notice with translated text over a
 * given activity. Show builds and displays the dialog on the UI thread. _dialog also acts as the
 * guard that stops a second call from stacking another dialog. The accept button runs the caller's
 * callback and then Dismiss, which clears _dialog so the next Show can build a fresh one.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Converters;

namespace ObroMex.Droid.CustomControls.Dialogs.PremiumTrial
{
    public class ActivePremiumTrialDialog
    {
        public static ActivePremiumTrialDialog _instance;
        public static ActivePremiumTrialDialog Instance
        {
            get
            {
                // Created on first access and reused after that.
                _instance = _instance ?? new ActivePremiumTrialDialog();
                return _instance;
            }
        }

        private Action _onAccept;
        private Dialog _dialog;
        private Button _closeBtn;

        public void Show(Activity parentActivity, Action onAccept)
        {
            // All view work runs inside RunOnUiThread, so the guard check below also happens on
            // the UI thread.
            parentActivity.RunOnUiThread(() => {
                if (_dialog != null)
                {
                    return;
                }
                _onAccept = onAccept;
                _dialog = new Dialog(parentActivity, Resource.Style.CustomDialogTheme);
                var dialogView = parentActivity.LayoutInflater.Inflate(Resource.Layout.ActivePremiumTrialDialog, null);

                _dialog.SetContentView(dialogView);
                // Neither an outside touch nor the back key closes it; the accept button is the
                // only way out.
                _dialog.SetCanceledOnTouchOutside(false);

                _dialog.SetCancelable(false);

                var titleLbl = dialogView.FindViewById<CustomTextView>(Resource.Id.header);
                // Texts come from TextSourceValueConverter translation keys, not from the layout.
                titleLbl.Text = TextSourceValueConverter.Instance.GetTranslation("PremiumApplicationTrial");
                var bodyLbl = dialogView.FindViewById<CustomTextView>(Resource.Id.body);
                bodyLbl.Text = TextSourceValueConverter.Instance.GetTranslation("CongratulationsPremiumTrial");

                _closeBtn = dialogView.FindViewById<Button>(Resource.Id.acceptButton);
                _closeBtn.Text = TextSourceValueConverter.Instance.GetTranslation("OkGetIt");

                if (!parentActivity.IsFinishing)
                {
                    _closeBtn.Click += CloseImage_Click;
                    _dialog.Show();
                }
            });
        }

        private void CloseImage_Click(object sender, EventArgs e)
        {
            // The callback runs before the dialog closes.
            _onAccept?.Invoke();
            Dismiss();
        }

        private void Dismiss()
        {
            _closeBtn.Click -= CloseImage_Click;
            if (_dialog == null)
            {
                return;
            }
            _dialog.Dismiss();
            _dialog = null;
        }
    }
}
