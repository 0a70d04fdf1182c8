/*
 * Lets the user pick animals through a search box, with Apply and Cancel buttons, in a centered
 * dialog with no title bar. Apply only executes the view model's ApplyCommand, and the dialog
 * closes when the view model raises OnDismiss. Cancel dismisses directly without running any
 * command. The soft keyboard is hidden when the root view is touched or when the view model raises
 * OnHideKeyboard. All four subscriptions on the buttons and the view model are removed in
 * OnDestroyView.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.AppCompat;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ObroMex.Core.ViewModels.WorkingList;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using static ObroMex.Core.ViewModels.WorkingList.Dialogs.WorkingListAddAnimalsViewModel<ObroMex.Core.ViewModels.WorkingList.WorkingListCreateViewModel>;

namespace ObroMex.Droid.CustomControls.Dialogs.WorkingList
{
    public class WorkingListAddAnimalsDialog : BaseMvxDailogFragment<WorkingListAddAnimalsViewModel<WorkingListCreateViewModel>>
    {
        Button _cancelButton;
        Button _applyButton;
        CustomAutoCompleteTextView _animalSearchBox;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var window = Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);

            var view = this.BindingInflate(Resource.Layout.dialog_workinglist_add_animals, null);

            _cancelButton = view.FindViewById<Button>(Resource.Id.working_list_dialog_cancel_button);
            _cancelButton.Click += CancelButton_Click;

            _applyButton = view.FindViewById<Button>(Resource.Id.working_list_dialog_save_button);
            _applyButton.Click += ApplyButton_Click;

            _animalSearchBox = view.FindViewById<CustomAutoCompleteTextView>(Resource.Id.animal_searchbox);

            // The view model closes the dialog through this event, for example once applying has
            // succeeded on its side.
            ViewModel.OnDismiss += ViewModel_OnDismiss;
            view.Touch += View_Touch;

            return view;
        }

        public override void OnViewModelSet()
        {
            // Attached when the view model is set, not in OnCreateView, and detached in
            // OnDestroyView.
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
        /// Relies on the search box's window token, so it works only after OnCreateView has
        /// assigned the box.
        /// </summary>
        private void HideKeyboard()
        {
            var inputMethodManager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(_animalSearchBox.WindowToken, 0);
        }

        void ViewModel_OnDismiss()
        {
            Dismiss();
        }

        public override void OnDestroyView()
        {
            _cancelButton.Click -= CancelButton_Click;
            _applyButton.Click -= ApplyButton_Click;

            ViewModel.OnDismiss -= ViewModel_OnDismiss;
            ViewModel.OnHideKeyboard -= ViewModel_SelectedItemChanged;

            base.OnDestroyView();
        }

        /// <summary>
        /// There is no Dismiss here: closing after Apply depends entirely on the view model raising
        /// OnDismiss.
        /// </summary>
        private void ApplyButton_Click(object sender, EventArgs e)
        {
            ViewModel.ApplyCommand.Execute(null);
        }

        /// <summary>
        /// Closes directly without notifying the view model or running any command.
        /// </summary>
        void CancelButton_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
