/*
 * Dialog fragment that shows the LedMiniCowCard layout bound to its view model. It closes either
 * through the cancel icon or when the view model raises OnDismiss. Both handlers are attached when
 * the view is created and removed in OnDestroyView, before the base teardown runs.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.LedLightning.Reports;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs.LedLightning
{
    public class LedMiniCowCardDialog : StatelessDialogFragment<LedMiniCowCardViewModel>
    {
        private ImageView _cancelImage;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var window = this.Dialog.Window;
            // Window features must be requested before any content is added, so this comes ahead
            // of inflation.
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);
            // The result of base.OnCreateView is discarded; this bound view is what the dialog
            // shows.
            var view = this.BindingInflate(Resource.Layout.LedMiniCowCardDialog, null);

            _cancelImage = view.FindViewById<ImageView>(Resource.Id.cancelIcon);
            _cancelImage.Click += CancelImage_Click;
            ViewModel.OnDismiss += ViewModel_OnDismiss;

            return view;
        }

        public override void OnDestroyView()
        {
            _cancelImage.Click -= CancelImage_Click;
            ViewModel.OnDismiss -= ViewModel_OnDismiss;
            base.OnDestroyView();
        }

        private void CancelImage_Click(object sender, System.EventArgs e)
        {
            Dismiss();
        }

        private void ViewModel_OnDismiss()
        {
            Dismiss();
        } 
    }
}
