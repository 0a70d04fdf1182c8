/*
 * Dialog fragment that offers a choice between resuming a wand action and beginning a new one.
 * Each choice awaits the matching view-model delegate and then dismisses the dialog. The cancel
 * image is wired to the resume path, so tapping it also resumes. The two button handlers are
 * removed in OnDestroyView.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs.Wand
{
    public class WandResumeDialog : BaseMvxDailogFragment<WandResumeActionViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var window = this.Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);
            var view = this.BindingInflate(Resource.Layout.WandResumeActionDialog, null);

            _newButton = view.FindViewById<Button>(Resource.Id.newButton);
            _newButton.Click += NewButton_Click;

            _resumeButton = view.FindViewById<Button>(Resource.Id.resumeButton);
            _resumeButton.Click += ResumeButton_Click;

            _cancelImage = view.FindViewById<ImageView>(Resource.Id.cancelImage);
            // Same handler as the resume button: tapping the image awaits ResumeAction before
            // dismissing.
            _cancelImage.Click += ResumeButton_Click;

            return view;
        }

        private async void ResumeButton_Click(object sender, System.EventArgs e)
        {
            // ResumeAction is invoked without a null check, so it must be set before the user can
            // tap. The dialog stays open until the returned task completes.
            await ViewModel.ResumeAction.Invoke();
            Dismiss();
        }

        private async void NewButton_Click(object sender, System.EventArgs e)
        {
            // BeginNewAction follows the same rule: it must be set, and Dismiss waits for its
            // task.
            await ViewModel.BeginNewAction.Invoke();
            Dismiss();
        }

        public override void OnDestroyView()
        {
            _newButton.Click -= NewButton_Click;
            _resumeButton.Click -= ResumeButton_Click;
            base.OnDestroyView();
        }

        private Button _newButton;
        private Button _resumeButton;
        private ImageView _cancelImage;
    }
}
