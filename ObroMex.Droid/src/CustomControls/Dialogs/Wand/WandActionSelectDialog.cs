/*
 * Shows an action choice in a centered dialog with no title bar, bound to
 * WandActionSelectViewModel. The dialog closes when the cancel icon is tapped, or when the view
 * model raises OnDismiss, which lets the view model close it itself. Both subscriptions are made
 * in OnCreateView and removed in OnDestroyView.
 */
using System;
using Android.OS;
using Android.Support.V7.AppCompat;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs.Wand
{
    public class WandActionSelectDialog : BaseMvxDailogFragment<WandActionSelectViewModel>
    {
        ImageView _cancelActionImage;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.Window.SetGravity(GravityFlags.Center);

            var view = this.BindingInflate(Resource.Layout.dialog_wand_action_select, null);

            _cancelActionImage = view.FindViewById<ImageView>(Resource.Id.cancel_image);
            _cancelActionImage.Click += CancelActionImage_Click;

            // Attached on each view creation and removed in OnDestroyView, so a recreated view
            // does not leave a second handler on the view model.
            ViewModel.OnDismiss += ViewModel_OnDismiss;

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _cancelActionImage.Click -= CancelActionImage_Click;
            ViewModel.OnDismiss -= ViewModel_OnDismiss;
        }

        void ViewModel_OnDismiss()
        {
            Dismiss();
        }

        void CancelActionImage_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
