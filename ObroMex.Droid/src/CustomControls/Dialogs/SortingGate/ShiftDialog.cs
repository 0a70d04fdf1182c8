/*
 * Full-screen dialog fragment for the ShiftDialog layout, with a transparent window background.
 * OnCreateView inflates the layout with bindings and wires the close image, and OnStart sizes the
 * window. The view model can close the dialog through NeedToCloseDialog. Teardown dismisses the
 * dialog, removes the handler and releases the view model.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.SortingGate.SortingScheduler;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs.SortingGate
{
    public class ShiftDialog : BaseMvxDailogFragment<ShiftDialogViewModel>
    {
        private ImageView _closeImage;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base view is fetched and then replaced by the bound layout; only the replacement
            // is returned.
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // Requested before the content view is added, since window features must come first.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            view = this.BindingInflate(Resource.Layout.ShiftDialog, null);
            _closeImage = view.FindViewById<ImageView>(Resource.Id.closeButton);
            _closeImage.Click += CloseClick;

            BindViewModel();

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Needed to set fullscreen
            var dialog = Dialog;
            if (dialog != null)
            {
                // -1 is match-parent for both width and height. It runs in OnStart, once the
                // dialog and its window exist.
                dialog.Window.SetLayout(-1, -1);
                // Transparent, so the layout's own background shows instead of the default dialog
                // frame.
                dialog.Window.SetBackgroundDrawable(
                    new ColorDrawable(Android.Graphics.Color.Transparent));
            }
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<ShiftDialog, ShiftDialogViewModel>();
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
            // Lets the view model release its resources before the fragment drops its reference.
            ViewModel?.OnDestroy();
            ViewModel = null;
        }
    }
}
