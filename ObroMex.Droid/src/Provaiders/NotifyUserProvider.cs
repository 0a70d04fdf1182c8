/*
 * Shows user feedback on whatever activity MvvmCross reports as top: toasts, progress and
 * network-error indicators handled by singletons, an error dialog, a premium trial dialog, and
 * alert dialogs built from an AlertDialogModel. Custom alert dialogs share one field, so
 * CloseAlertDialogIfOpen can dismiss only the last one built, and each show call closes the
 * previous one first. Building runs on the UI thread in a fixed order: create the dialog, inflate
 * the shared layout, fill title and body, optionally load and start a GIF, add action buttons in
 * up to two rows, then show.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.System.Login;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.Dialogs;
using ObroMex.Droid.CustomControls.Dialogs.PremiumTrial;
using ObroMex.Droid.Utiles;
using MvvmCross;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace ObroMex.Droid.Provaiders
{
    public class NotifyUserProvider : INotifyUserProvider
    {
        /// <summary>
        /// Resolved once when the provider is constructed, so the container must already hold the
        /// top-activity tracker.
        /// </summary>
        private readonly MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity _currentTopActivity = Mvx.IoCProvider.Resolve<MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity>();
        /// <summary>
        /// Holds the most recently created custom alert dialog; the standard confirmation dialog is
        /// not stored here.
        /// </summary>
        private Android.Support.V7.App.AlertDialog _alertDialog;
        public bool ProgressDialogRunning { get; set; }

        public void ShowDone()
        {
            new DoneToast(_currentTopActivity.Activity).Show();
        }

        public void ShowDone(string text, string iconName, string tintColor)
        {
            new DoneToast(_currentTopActivity.Activity, text, iconName, tintColor).Show();
        }

        public void ShowProgressDialog(Type vmType)
        {
            CustomProgressDialog.Instance.Start(vmType);
        }

        public void HideProgressDialog(Type vmType)
        {
            CustomProgressDialog.Instance.Stop(vmType);
        }

        public void ShowError(string title, string body, string titleFont = null,
            string bodyFont = null, string leftTitleImage = null)
        {
            DialogError.Instance.Show(title, body, _currentTopActivity.Activity, titleFont, bodyFont, leftTitleImage);
        }

        public void ShowHideNetWorkError(bool hide)
        {
            // true hides the network-error indicator, false shows it.
            if (hide)
                NetworkErrorDialog.Instance.Stop();
            else
                NetworkErrorDialog.Instance.Start();
        }

        public void ShowConfirmationDialog(AlertDialogModel alertDialogModel)
        {
            // Nothing happens when there is no top activity; otherwise the dialog is created with
            // that activity as its context.
            _currentTopActivity?.Activity?.RunOnUiThread(() =>
            {
                CloseAlertDialogIfOpen();
                _alertDialog = new AlertDialog.Builder(_currentTopActivity.Activity).Create();
                var alertDialogView = _currentTopActivity.Activity.LayoutInflater.Inflate(Resource.Layout.layout_alert_dialog, null);

                if (alertDialogView != null)
                {
                    InitializeDialog(_alertDialog, alertDialogView, alertDialogModel);
                    AddActions(alertDialogView, alertDialogModel, _currentTopActivity.Activity, _alertDialog);
                    // The layout is shared with the processing dialog, so its GIF view is hidden
                    // here.
                    var gifAnimationImageView = alertDialogView.FindViewById<Felipecsl.GifImageViewLib.GifImageView>(Resource.Id.gifAnimation);
                    if (gifAnimationImageView != null)
                    {
                        gifAnimationImageView.Visibility = ViewStates.Gone;
                    }
                    _alertDialog.Show();
                }
            });
        }

        public void ShowProcessingDialog(AlertDialogModel alertDialogModel)
        {
            // The callback is async, so the dialog is shown only after the GIF bytes have loaded.
            // Until then it is not showing, and CloseAlertDialogIfOpen leaves it alone.
            _currentTopActivity?.Activity?.RunOnUiThread(async () =>
            {
                CloseAlertDialogIfOpen();

                _alertDialog = new AlertDialog.Builder(_currentTopActivity.Activity).Create();
                var alertDialogView = _currentTopActivity.Activity.LayoutInflater?.Inflate(Resource.Layout.layout_alert_dialog, null);

                if (alertDialogView != null)
                {
                    InitializeDialog(_alertDialog, alertDialogView, alertDialogModel);
                    await AddProcessingAsync(alertDialogView, alertDialogModel);
                    AddActions(alertDialogView, alertDialogModel, _currentTopActivity.Activity, _alertDialog);

                    _alertDialog.Show();
                }
            });
        }

        /// <summary>
        /// Assumes the layout contains the GIF view; the bytes are fetched by the model's animation
        /// name through the resources provider.
        /// </summary>
        private async Task AddProcessingAsync(View alertDialogView, AlertDialogModel alertDialogModel)
        {
            var gifAnimationImageView = alertDialogView.FindViewById<Felipecsl.GifImageViewLib.GifImageView>(Resource.Id.gifAnimation);
            byte[] gif = await Mvx.IoCProvider.Resolve<IResourcesProvider>().GetGifAnimationByteArrayAsync(alertDialogModel.GifAnimationName);
            gifAnimationImageView.SetBytes(gif);
            gifAnimationImageView.StartAnimation();
        }

        public void ShowStandardConfirmationDialog(string title, string body, Action onClickYes = null, Action onClickNo = null, string okText = "Ok", string cancelText = "Cancel")
        {
            _currentTopActivity.Activity.RunOnUiThread(() =>
            {
                // Uses the platform dialog, not the support one, and back presses cannot cancel
                // it; it is not tracked in the shared field.
                var alert = new Android.App.AlertDialog.Builder(_currentTopActivity.Activity)
                    .SetCancelable(false)
                    .Create();

                alert.SetMessage(body);
                alert.SetTitle(title);

                // A null or empty label leaves that button out; SetButton fills the positive slot
                // and SetButton2 the negative one.
                if (!string.IsNullOrEmpty(okText))
                {
                    alert.SetButton(okText, (sender, args) => onClickYes?.Invoke());
                }

                if (!string.IsNullOrEmpty(cancelText))
                {
                    alert.SetButton2(cancelText, (sender, args) => onClickNo?.Invoke());
                }

                alert.Show();
            });
        }

        public void CloseAlertDialogIfOpen()
        {
            // Any exception from checking or dismissing is logged and swallowed, so the caller can
            // go on to build the next dialog.
            try
            {
                if (_alertDialog != null && _alertDialog.IsShowing)
                {
                    _alertDialog.Dismiss();
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<Core.Interfaces.ILogService>().HandleException(ex);
            }
        }

        private void InitializeDialog(AlertDialog alertDialog, View alertDialogView, AlertDialogModel alertDialogModel)
        {
            // Not cancelable, so it closes only through an action button or
            // CloseAlertDialogIfOpen. The white background is inset 70 pixels on every side,
            // leaving a transparent margin around the content.
            alertDialog.SetCancelable(false);
            alertDialog.SetView(alertDialogView);
            var inset = new InsetDrawable(new ColorDrawable(Color.White), 70);
            alertDialog.Window.SetBackgroundDrawable(inset);
            var titleTextView = alertDialogView.FindViewById<TextView>(Resource.Id.tvTitle);
            titleTextView.Text = alertDialogModel.TitleText;
            titleTextView.SetTextColor(AppThemeUtil.GetAppColor(alertDialogModel.NormalColor));
            var titleImageView = alertDialogView.FindViewById<ImageView>(Resource.Id.ivTitleImage);
            // Without an icon name, the image is hidden and the title is left-aligned.
            if (!string.IsNullOrEmpty(alertDialogModel.TitleIconName))
            {
                titleImageView.SetImageResource(AppThemeUtil.GetIconIdentifier(alertDialogModel.TitleIconName));
            }
            else
            {
                titleImageView.Visibility = ViewStates.Gone;
                titleTextView.Gravity = GravityFlags.Left;
            }

            var divder = alertDialogView.FindViewById<View>(Resource.Id.divder);
            divder.SetBackgroundColor(AppThemeUtil.GetAppColor(alertDialogModel.NormalColor));
            // Title, divider and body all take NormalColor; BoldTerms are applied to the body
            // text.
            var textView = alertDialogView.FindViewById<CustomTextView>(Resource.Id.tvBody);
            textView.Text = alertDialogModel.BodyTextParagraph;
            textView.SetTermsBoldTextStyle(alertDialogModel.BoldTerms);
            textView.SetTextColor(AppThemeUtil.GetAppColor(alertDialogModel.NormalColor));
        }

        private void AddActions(View alertDialogView, AlertDialogModel alertDialogModel, Activity activity, AlertDialog alertDialog)
        {
            // The container stacks two horizontal rows vertically.
            var linearLayout = alertDialogView.FindViewById<LinearLayout>(Resource.Id.linearLayout);
            linearLayout.Orientation = Orientation.Vertical;

            // Disposing these only releases the managed wrappers; the Java views stay attached to
            // the container after the block.
            using (var row1LinearLayout = new LinearLayout(activity))
            using (var row2LinearLayout = new LinearLayout(activity))
            {
                // With no actions, the whole button area is hidden.
                if (alertDialogModel.Actions.IsNullOrEmpty())
                {
                    linearLayout.Visibility = ViewStates.Gone;
                    return;
                }

                row1LinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent);
                linearLayout.AddView(row1LinearLayout);
                var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent);
                layoutParams.SetMargins(0, 30, 0, 0);
                row2LinearLayout.LayoutParameters = layoutParams;
                linearLayout.AddView(row2LinearLayout);
                // The first row gets the larger half: 3 actions give 2 and 1, and 4 give 2 and 2.
                // Each button has weight 1, so the buttons in a row split its width equally.
                var row1ButtonsCount = (int)Math.Ceiling(alertDialogModel.Actions.Count / (float)2);
                var row2ButtonsCount = (int)Math.Floor(alertDialogModel.Actions.Count / (float)2);
                row1LinearLayout.WeightSum = row1ButtonsCount;
                row2LinearLayout.WeightSum = row2ButtonsCount;


                for (var i = 0; i < alertDialogModel.Actions.Count; i++)
                {
                    // A single action goes to the second row, which has the 30-pixel top margin,
                    // and the first row stays empty. That row's WeightSum of 0 makes it sum its
                    // children's weights instead.
                    var rowLinearLayout = alertDialogModel.Actions.Count == 1 ? row2LinearLayout : i < row1ButtonsCount ? row1LinearLayout : row2LinearLayout;

                    // Every button after the first in its row gets a 30-pixel left margin.
                    var button = CreateButton(alertDialogModel, alertDialogModel.Actions[i], activity, rowLinearLayout.ChildCount > 0, alertDialog);
                    rowLinearLayout.AddView(button);
                }
            }
        }

        private Button CreateButton(AlertDialogModel alertDialogModel, AlertDialogActionModel alertDialogActionModel, Activity activity, bool setMargins, AlertDialog alertDialog)
        {
            var button = new Button(activity);
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent, 1);
            // Normal and Dark use a flat model color with white text. Light uses a filled shape
            // with a 3-pixel stroke, and its text takes a fixed color. Any other theme value
            // throws ArgumentOutOfRangeException.
            switch (alertDialogActionModel.ButtonTheme)
            {
                case AlertDialogButtonTheme.Normal:
                    button.SetBackgroundColor(AppThemeUtil.GetAppColor(alertDialogModel.NormalColor));
                    button.SetTextColor(AppThemeUtil.GetAppColor("#FFFFFF"));
                    break;

                case AlertDialogButtonTheme.Light:
                    var drawableColor = new Android.Graphics.Drawables.GradientDrawable();
                    drawableColor.SetColor(AppThemeUtil.GetAppColor(alertDialogModel.LightColor));
                    drawableColor.SetStroke(3, AppThemeUtil.GetAppColor("#1999D6"));
                    button.Background = drawableColor;
                    button.SetTextColor(AppThemeUtil.GetAppColor("#1999D6"));

                    break;

                case AlertDialogButtonTheme.Dark:
                    button.SetBackgroundColor(AppThemeUtil.GetAppColor(alertDialogModel.DarkColor));
                    button.SetTextColor(AppThemeUtil.GetAppColor("#FFFFFF"));
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (setMargins)
            {
                layoutParams.SetMargins(30, 0, 0, 0);
            }

            button.LayoutParameters = layoutParams;
            button.Text = alertDialogActionModel.Title;
            button.SetSingleLine();
            button.SetAllCaps(false);
            // TextSize is in scaled pixels.
            button.TextSize = 17;
            // The action runs before the dialog is dismissed; a null action still dismisses it.
            button.Click += (sender, args) =>
            {
                alertDialogActionModel.Action?.Invoke();
                alertDialog.Dismiss();
            };

            return button;
        }

        public void ShowActivatePremiumTrialDialog(Action onAccept)
        {
            // Delegates to a singleton dialog on the top activity, passing the accept callback
            // through.
            ActivePremiumTrialDialog.Instance.Show(_currentTopActivity.Activity, onAccept);
        }
    }
}
