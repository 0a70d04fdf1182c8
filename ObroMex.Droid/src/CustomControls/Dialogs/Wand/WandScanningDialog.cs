/*
 * Modal dialog fragment shown while a wand scan runs, with an animated loading GIF and no
 * dismissal on outside taps. The GIF bytes come from IResourcesProvider through the MvvmCross IoC
 * container. The dialog closes when the view model raises OnCloseDialog, and that handler is
 * removed on view teardown.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Felipecsl.GifImageViewLib;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using MvvmCross;
using MvvmCross.IoC;
using ObroMex.Core.IProviders;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs.Wand
{
    public class WandScanningDialog : BaseMvxDailogFragment<WandScanningViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Taps outside the window leave it open.
            this.Dialog.SetCanceledOnTouchOutside(false);
            var window = this.Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);


            View alertDialogView = this.BindingInflate(Resource.Layout.WandScanningDialog, null);
            AddProcessingAsync(alertDialogView);
            // The view model must already be set here, since the handler is attached without a
            // null check.
            ViewModel.OnCloseDialog += ViewModel_OnCloseDialog;
            return alertDialogView;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ViewModel.OnCloseDialog -= ViewModel_OnCloseDialog;
        }

        private void ViewModel_OnCloseDialog()
        {
            Dismiss();
        }

        private void AddProcessingAsync(View alertDialogView)
        {
            var gifView = alertDialogView.FindViewById<GifImageView>(Resource.Id.loadingAnimation);
            var  loadAnimation = Mvx.IoCProvider.Resolve<IResourcesProvider>().GetGifAnimationByteArrayAsync("loading_animation_blue");
            // Wait blocks until the bytes arrive, so OnCreateView returns only after the GIF data
            // is set and the animation has started. A failed load surfaces here as an
            // AggregateException.
            loadAnimation.Wait();
            var res = loadAnimation.Result;
            gifView.SetBytes(res);
            gifView.StartAnimation();
        }
    }
}
