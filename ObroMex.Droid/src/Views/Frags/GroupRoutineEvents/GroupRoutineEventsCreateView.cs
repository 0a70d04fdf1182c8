/*
 * Presents the group routine events creation screen as a fragment in MainViewModel's content
 * frame. It inflates a bound layout and hides the parent activity's action bar while the fragment
 * exists. A binding set pushes the view model's DeleteDialogViewModel into this view's property of
 * the same name. That property's setter opens a delete dialog whenever it receives a non-null view
 * model with a nonzero TaskId. OnDestroy shows the action bar again.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.GroupRoutineEvents;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.Dialogs.WorkingList;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.GroupRoutineEvents
{
    /// <summary>
    /// Placed in MainViewModel's content_frame and added to the back stack, so Back returns to the
    /// previous fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true, PopBackStack = MvxPopBackStack.Inclusive)]
    [global::Android.Runtime.Register("GroupRoutineEventsCreateViewModel")]
    public class GroupRoutineEventsCreateView : BaseFragmentView<GroupRoutineEventsCreateViewModel>
    {
        private View _rootView;
        private DeleteDialog _deleteDialog;
        private DeleteDialogViewModel _deleteDialogViewModel;
        /// <summary>
        /// Binding target. A null value, or one whose TaskId is 0, is only stored and leaves any
        /// open dialog as it is.
        /// </summary>
        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get => _deleteDialogViewModel;
            set
            {
                _deleteDialogViewModel = value;
                if (_deleteDialogViewModel != null && _deleteDialogViewModel.TaskId != 0)
                {
                    // A dialog still open from an earlier value is dismissed first, so only one
                    // delete dialog is on screen at a time.
                    _deleteDialog?.Dismiss();
                    _deleteDialog = new DeleteDialog { ViewModel = _deleteDialogViewModel };
                    // Shown through a new transaction on this fragment's FragmentManager under the
                    // tag "deleteNoteDialog".
                    _deleteDialog.Show(this.FragmentManager.BeginTransaction(), "deleteNoteDialog");  
                }
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            ParentActivity.HideActionBar(hide: true);

            this._rootView = this.BindingInflate(Resource.Layout.frag_group_create_view, null);

            // Bindings are applied after inflation. If the view model already holds a
            // DeleteDialogViewModel, applying them runs the setter and opens the dialog right
            // away.
            BindViewModel();

            return this._rootView;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<GroupRoutineEventsCreateView, GroupRoutineEventsCreateViewModel>();

            set.Bind(this)
                .For(v => v.DeleteDialogViewModel)
                .To(vm => vm.DeleteDialogViewModel);

            set.Apply();
        }

        public override void OnDestroy()
        {
            // Undoes the HideActionBar call made in OnCreateView.
            ParentActivity.HideActionBar(hide: false);
            base.OnDestroy();
        }
    }
}
