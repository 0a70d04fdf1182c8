using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Converters;
using ObroMex.Core.ViewModels.General;
using ObroMex.Droid.Utiles;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs
{
    /// <summary>
    /// Yes/no question. Each button runs its command and then closes the dialog.
    /// </summary>
    public class YesNoDialog : BaseMvxDailogFragment<YesNoDialogViewModel>
    {
        private Button _yesButton;
        private Button _noButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base must run first, because it builds the dialog whose window is read below.
            base.OnCreateView(inflater, container, savedInstanceState);

            var window = Dialog.Window;
            // RequestFeature must come before the dialog gets its content view, which happens
            // after this method returns.
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);

            var view = this.BindingInflate(Resource.Layout.dialog_yes_no, null);

            // An empty colour keeps the theme's text colour.
            if (!string.IsNullOrEmpty(ViewModel?.DialogTextColor))
            {
                // One colour is applied to the title and to both texts.
                var textColor = AppThemeUtil.GetAppColor(ViewModel.DialogTextColor);
                view.FindViewById<TextView>(Resource.Id.yes_no_dialog_title).SetTextColor(textColor);
                view.FindViewById<TextView>(Resource.Id.yes_no_dialog_text).SetTextColor(textColor);
                view.FindViewById<TextView>(Resource.Id.yes_no_dialog_second_text).SetTextColor(textColor);
            }

            _yesButton = view.FindViewById<Button>(Resource.Id.yes_no_dialog_yes_button);
            _yesButton.Text = TextSourceValueConverter.Instance.GetTranslation("Yes_Key");
            _yesButton.Click += YesButton_Click;

            _noButton = view.FindViewById<Button>(Resource.Id.yes_no_dialog_no_button);
            _noButton.Text = TextSourceValueConverter.Instance.GetTranslation("No_Key");
            _noButton.Click += NoButton_Click;

            return view;
        }

        public override void OnDestroyView()
        {
            // Removes the handlers added in OnCreateView; a new view adds them again.
            _yesButton.Click -= YesButton_Click;
            _noButton.Click -= NoButton_Click;
            base.OnDestroyView();
        }

        private void YesButton_Click(object sender, EventArgs e)
        {
            // Without a view model the command is skipped, but the dialog still closes.
            ViewModel?.YesCommand.Execute(null);
            Dismiss();
        }

        private void NoButton_Click(object sender, EventArgs e)
        {
            ViewModel?.NoCommand.Execute(null);
            Dismiss();
        }
    }
}
