/*
 * Shows a small animal summary in a centered dialog with no title bar and two actions. The cancel
 * icon only closes it. The go-to button closes it and then asks the view model to open the full
 * animal card. Both click handlers are attached in OnCreateView and detached in OnDestroyView.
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
    public class WandMiniCowCardDialog : StatelessDialogFragment<WandMiniCowCardViewModel>
    {
        ImageView _cancelImage;
        Button _goToAnimalCardButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var window = Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);

            var view = this.BindingInflate(Resource.Layout.dialog_wand_mini_cow_card, null);
            _cancelImage = view.FindViewById<ImageView>(Resource.Id.cancel_image);
            _cancelImage.Click += CancelImage_Click;

            _goToAnimalCardButton = view.FindViewById<Button>(Resource.Id.go_to_animal_card_button);
            _goToAnimalCardButton.Click += GoToAnimalCardButton_Click;

            return view;
        }

        public override void OnDestroyView()
        {
            _goToAnimalCardButton.Click -= GoToAnimalCardButton_Click;
            _cancelImage.Click -= CancelImage_Click;
            base.OnDestroyView();
        }

        /// <summary>
        /// Dismiss runs before the await, so the dialog closes without waiting for
        /// OnGoToAnimalCard. Because the handler is async void, control returns to the click
        /// dispatcher at the first await.
        /// </summary>
        async void GoToAnimalCardButton_Click(object sender, EventArgs e)
        {
            Dismiss();
            await ViewModel.OnGoToAnimalCard();
        }

        void CancelImage_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
