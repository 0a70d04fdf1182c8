/*
 * Asks the user to confirm a deletion in a centered dialog with no title bar. Yes runs the view
 * model's YesCommand. No and the cancel icon share one handler. All three clickable controls end
 * by calling Clear on the view model and then Dismiss, so the state is reset whichever choice is
 * made.
 */
using System;
using Android.OS;
using Android.Support.V7.AppCompat;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs.WorkingList
{
    public class DeleteDialog : BaseMvxDailogFragment<DeleteDialogViewModel>
    {
        Button _yesButton;
        Button _noButton;
        ImageView _cancelImage;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var window = Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);

            var view = this.BindingInflate(Resource.Layout.dialog_workinglist_delete, null);

            _yesButton = view.FindViewById<Button>(Resource.Id.delete_dialog_yes_button);
            _yesButton.Click += YesButton_Click;

            _noButton = view.FindViewById<Button>(Resource.Id.delete_dialog_no_button);
            _noButton.Click += NoButton_Click;

            _cancelImage = view.FindViewById<ImageView>(Resource.Id.delete_dialog_cancel_image);
            // Shares NoButton_Click, so closing through the icon also clears the view model
            // without running YesCommand.
            _cancelImage.Click += NoButton_Click;

            return view;
        }

        void NoButton_Click(object sender, EventArgs e)
        {
            ViewModel.Clear();
            Dismiss();
        }

        void YesButton_Click(object sender, EventArgs e)
        {
            // The command runs before Clear, so it still sees the view model state that the dialog
            // set up.
            ViewModel.YesCommand.Execute(null);
            ViewModel.Clear();
            Dismiss();
        }

        public override void OnDestroyView()
        {
            _yesButton.Click -= YesButton_Click;
            _noButton.Click -= NoButton_Click;
            base.OnDestroyView();
        }

    }
}
