/*
 * Shows a confirmation message in a centered dialog with no title bar, which only its button can
 * close, because outside touches and the back key are turned off. The button runs the view model's
 * ConfirmationCommand and then dismisses the dialog. Its handler is attached in OnCreateView and
 * detached in OnDestroy.
 */
using System;
using Android.OS;
using Android.Support.V7.AppCompat;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.General;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs
{
    public class ConfirmationDialog : BaseMvxDailogFragment<ConfirmationDialogViewModel>
    {
        Button _closeBtn;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var window = Dialog.Window;
            // When Dialog has no window, the window setup and the cancel settings are skipped, but
            // the layout is still inflated and returned.
            if (window != null)
            {
                window.RequestFeature(WindowFeatures.NoTitle);
                window.SetGravity(GravityFlags.Center);

                Dialog.SetCanceledOnTouchOutside(false);
                Dialog.SetCancelable(false);
            }

            var view = this.BindingInflate(Resource.Layout.dialog_confirmation, null);
            _closeBtn = view.FindViewById<Button>(Resource.Id.close_dialog_button);

            if (_closeBtn != null)
            {
                _closeBtn.Click += Confirmation_Click;
            }

            return view;
        }
        public override void OnDestroy()
        {
            if (_closeBtn != null)
            {
                _closeBtn.Click -= Confirmation_Click;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// The command runs before Dismiss, so it executes while the dialog is still on screen.
        /// </summary>
        void Confirmation_Click(object sender, EventArgs e)
        {
            ViewModel.ConfirmationCommand.Execute(null);
            this.Dismiss();
        }
    }
}
