/*
 * Dialog fragment for the AnimalDialog layout. The view model can close it through the bound
 * NeedToCloseDialog property, and so can the close image. On view teardown it dismisses itself,
 * removes the click handler, lets the view model clean up through OnDestroy and drops the
 * reference.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.SortingGate.SortingReport;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs.SortingGate
{
    public class AnimalDialog : BaseMvxDailogFragment<AnimalDialogViewModel>
    {
        private ImageView _closeImage;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var window = this.Dialog.Window;
            // Requested before inflation because window features must precede content.
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);
            var view = this.BindingInflate(Resource.Layout.AnimalDialog, null);

            _closeImage = view.FindViewById<ImageView>(Resource.Id.closeButton);
            _closeImage.Click += CloseClick;

            BindViewModel();

            return view;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<AnimalDialog, AnimalDialogViewModel>();
            // Ties the fragment's inherited NeedToCloseDialog to the view-model property of the
            // same name.
            set.Bind(this)
                .For(v => v.NeedToCloseDialog)
                .To(vm => vm.NeedToCloseDialog);

            set.Apply();
        }

        private void CloseClick(object sender, System.EventArgs e)
        {
            this.Dismiss();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            Dismiss();
            _closeImage.Click -= CloseClick;
            // Null-conditional, so a view model that is already cleared is skipped on a later
            // teardown.
            ViewModel?.OnDestroy();
            ViewModel = null;
        }
    }
}
