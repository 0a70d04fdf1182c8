/*
 * Shows the add-report layout in a centered dialog with no title bar, with Apply and Cancel
 * buttons. Cancel dismisses directly. Apply runs the view model's ApplyCommand and leaves closing
 * to the view model's OnDismiss event. The three subscriptions made in OnCreateView, the two
 * button clicks and OnDismiss, are all removed in OnDestroyView.
 */
using System;
using Android.OS;
using Android.Support.V7.AppCompat;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.WorkingList;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using static ObroMex.Core.ViewModels.WorkingList.Dialogs.WorkingListAddReportViewModel<ObroMex.Core.ViewModels.WorkingList.WorkingListCreateViewModel>;

namespace ObroMex.Droid.CustomControls.Dialogs.WorkingList
{
    public class WorkingListAddReportDialog : BaseMvxDailogFragment<WorkingListAddReportViewModel<WorkingListCreateViewModel>>
    {
        Button _cancelButton;
        Button _applyButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            Dialog.Window.SetGravity(GravityFlags.Center);

            var view = this.BindingInflate(Resource.Layout.dialog_workinglist_add_report, null);

            _cancelButton = view.FindViewById<Button>(Resource.Id.working_list_dialog_cancel_button);
            _cancelButton.Click += CancelButton_Click;

            _applyButton = view.FindViewById<Button>(Resource.Id.working_list_dialog_save_button);
            _applyButton.Click += ApplyButton_Click;

            // This is the only path by which Apply leads to the dialog closing, since
            // ApplyButton_Click never dismisses.
            ViewModel.OnDismiss += ViewModel_OnDismiss;

            return view;
        }

        public override void OnDestroyView()
        {
            _cancelButton.Click -= CancelButton_Click;
            _applyButton.Click -= ApplyButton_Click;

            ViewModel.OnDismiss -= ViewModel_OnDismiss;

            base.OnDestroyView();
        }

        void ViewModel_OnDismiss()
        {
            Dismiss();
        }

        /// <summary>
        /// Does not dismiss; if the view model never raises OnDismiss, the dialog stays open after
        /// the command runs.
        /// </summary>
        void ApplyButton_Click(object sender, EventArgs e)
        {
            ViewModel.ApplyCommand.Execute(null);
        }

        /// <summary>
        /// Dismisses without running ApplyCommand, so nothing is applied.
        /// </summary>
        void CancelButton_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

    }
}
