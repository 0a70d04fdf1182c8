/*
 * Centered, untitled dialog fragment for a wand error, with a main button and a cancel icon. The
 * button awaits the view model's optional ButtonAction and then closes the dialog; the icon closes
 * it straight away.
 */
using System;

using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs.Wand
{
    public class WandErrorDialog : StatelessDialogFragment<WandErrorDialogViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var window = this.Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);
            var view = this.BindingInflate(Resource.Layout.WandErrorDailog, null);

            _button = view.FindViewById<Button>(Resource.Id.buttonErrorDialog);
            _button.Click += Button_Click;

            _cancelImage = view.FindViewById<ImageView>(Resource.Id.cancelIcon);
            _cancelImage.Click += CancelImage_Click;

            return view;
        }

        /// <summary>
        /// async void lets the click await ButtonAction. Dismiss waits until that task completes,
        /// and it runs at once when there is no view model or no action.
        /// </summary>
        private async void Button_Click(object sender, EventArgs e)
        {
            if (ViewModel?.ButtonAction != null)
            {
                // The dialog stays open while the action's task is running.
                await ViewModel.ButtonAction.Invoke();
            }

            Dismiss();
        }

        private void CancelImage_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        private Button _button;
        private ImageView _cancelImage;
    }
}
