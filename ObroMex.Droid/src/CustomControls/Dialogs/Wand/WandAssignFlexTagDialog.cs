/*
 * Lets the user pick an animal in a search box and assign a tag to it, using the flex-tag layout.
 * It runs in a centered dialog with no title bar, and its tag container has a fixed background
 * colour. The cancel button, the cancel icon and the view model's OnDismiss event each close it.
 * Touching the root view, or the view model raising OnHideKeyboard, hides the soft keyboard.
 * OnHideKeyboard is hooked in OnViewModelSet, and the view model is cleared in OnDestroy.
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

namespace ObroMex.Droid.CustomControls.Dialogs.Wand
{
    public class WandAssignFlexTagDialog : StatelessDialogFragment<WandAssignFlexTagViewModel>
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

            var view = this.BindingInflate(Resource.Layout.dialog_wand_assign_flex_tag, null);

            _cancelButton = view.FindViewById<Button>(Resource.Id.cancel_button);
            _cancelButton.Click += CancelButton_Click;

            _assignButton = view.FindViewById<Button>(Resource.Id.assign_button);

            _cancelImage = view.FindViewById<ImageView>(Resource.Id.cancel_image);
            // Shares the cancel button's handler, so tapping the icon behaves exactly like Cancel.
            _cancelImage.Click += CancelButton_Click;

            _animalSearchBox = view.FindViewById<CustomAutoCompleteTextView>(Resource.Id.animal_searchbox);

            view.FindViewById<RelativeLayout>(Resource.Id.tag_container).SetBackgroundColor(Color.ParseColor("#1999D6"));

            ViewModel.OnDismiss += ViewModel_OnDismiss;
            view.Touch += View_Touch;

            return view;
        }

        public override void OnDestroy()
        {
            // Resets the view model when the fragment is destroyed, before base cleanup runs.
            ViewModel.ClearViewModel();
            base.OnDestroy();
        }

        public override void OnViewModelSet()
        {
            // Subscribed when the view model is set rather than when the view is built, and
            // removed in OnDestroyView.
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
        /// Uses the search box's window token, which exists only after OnCreateView has found the
        /// box.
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
