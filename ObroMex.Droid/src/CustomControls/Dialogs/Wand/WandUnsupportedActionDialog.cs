/*
 * Centered, untitled dialog fragment telling the user that a wand action is unsupported. Its only
 * wired control is a cancel icon that dismisses it. That click handler is attached in OnCreateView
 * and removed in OnDestroyView.
 */
using System;

using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs.Wand
{
    public class WandUnsupportedActionDialog : BaseMvxDailogFragment<WandUnsupportedActionViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var window = this.Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);
            var view = this.BindingInflate(Resource.Layout.WandUnsupportedActionDialog, null);
            _cancelImage = view.FindViewById<ImageView>(Resource.Id.cancelIcon);
            _cancelImage.Click += CancelImage_Click;
            return view;
        }

        public override void OnDestroyView()
        {
            // Removed before the base teardown, so the icon no longer points at this fragment's
            // handler.
            _cancelImage.Click -= CancelImage_Click;
            base.OnDestroyView();
        }

        private void CancelImage_Click(object sender, System.EventArgs e)
        {
            Dismiss();
        }

        private ImageView _cancelImage;
    }
}
