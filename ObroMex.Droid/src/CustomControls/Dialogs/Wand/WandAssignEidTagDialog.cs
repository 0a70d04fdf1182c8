/*
 * Lets the user pick an animal in a search box and assign a tag to it. It runs in a centered
 * dialog with no title bar, and its tag container is painted a fixed colour. The dialog closes
 * from the cancel button, the cancel icon or the view model's OnDismiss event. The soft keyboard
 * is hidden when the root view is touched or when the view model raises OnHideKeyboard.
 * OnHideKeyboard is subscribed in OnViewModelSet rather than OnCreateView, and OnDestroy clears
 * the view model's state.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using static ObroMex.Core.ViewModels.Wand.Dialogs.WandAssignTagBaseViewModel;

namespace ObroMex.Droid.CustomControls.Dialogs.Wand
{
    public class WandAssignEidTagDialog : StatelessDialogFragment<WandAssignEidTagViewModel>
    {
        ImageView _cancelImage;
        Button _cancelButton, _assignButton;
        CustomAutoCompleteTextView _animalSearchBox;


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var window = Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);

            var view = this.BindingInflate(Resource.Layout.dialog_wand_assign_tag, null);

            _cancelButton = view.FindViewById<Button>(Resource.Id.cancel_button);
            _cancelButton.Click += CancelButton_Click;

            _assignButton = view.FindViewById<Button>(Resource.Id.assign_button);

            _cancelImage = view.FindViewById<ImageView>(Resource.Id.cancel_image);
            // The close icon reuses the cancel button's handler, so both simply dismiss.
            _cancelImage.Click += CancelButton_Click;

            _animalSearchBox = view.FindViewById<CustomAutoCompleteTextView>(Resource.Id.animal_searchbox);

            view.FindViewById<RelativeLayout>(Resource.Id.tag_container).SetBackgroundColor(Color.ParseColor("#1999D6"));

            ViewModel.OnDismiss += ViewModel_OnDismiss;
            view.Touch += View_Touch;

            return view;
        }

        public override void OnDestroy()
        {
            // Clears view model state before the base teardown, when the fragment itself is
            // destroyed, not just its view.
            ViewModel.ClearViewModel();
            base.OnDestroy();
        }

        public override void OnViewModelSet()
        {
            // Hooked when the view model is attached instead of in OnCreateView, and unhooked in
            // OnDestroyView together with OnDismiss.
            ViewModel.OnHideKeyboard += ViewModel_SelectedItemChanged;

            base.OnViewModelSet();
        }

        void ViewModel_SelectedItemChanged()
        {
            HideKeyboard();
        }

        void View_Touch(object sender, View.TouchEventArgs e)
        {
            HideKeyboard();
        }

        /// <summary>
        /// Hides the keyboard using the search box's window token, so the box must already have
        /// been looked up in OnCreateView when a touch or view-model event arrives.
        /// </summary>
        private void HideKeyboard()
        {
            var inputMethodManager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(_animalSearchBox.WindowToken, 0);
        }

        void ViewModel_OnDismiss()
        {
            this.Dismiss();
        }

        public override void OnDestroyView()
        {
            _cancelButton.Click -= CancelButton_Click;

            ViewModel.OnDismiss -= ViewModel_OnDismiss;
            ViewModel.OnHideKeyboard -= ViewModel_SelectedItemChanged;

            base.OnDestroyView();
        }

        void CancelButton_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
