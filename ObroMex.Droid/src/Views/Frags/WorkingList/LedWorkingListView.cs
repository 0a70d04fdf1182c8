/*
 * Shows the LED working list in the main screen's content frame and opens a delete confirmation
 * dialog whenever its view model publishes a delete request. OnCreateView inflates the layout with
 * bindings, then BindViewModel links the DeleteDialogViewModel property to the view model. Each
 * change on the view model side then runs the property setter below, which does the dialog work.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using ObroMex.Core.ViewModels.WorkingList;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Droid.CustomControls.Dialogs.WorkingList;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.WorkingList
{
    [MvxFragmentPresentation(typeof(Core.ViewModels.MainViewModel), Resource.Id.content_frame)]
    [Register("LedWorkingListView")]
    public class LedWorkingListView : BaseFragmentView<LedWorkingListViewModel>
    {
        private View _rootView;
        private DeleteDialog _deleteDialog;
        private DeleteDialogViewModel _deleteDialogViewModel;


        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get => _deleteDialogViewModel;
            // A null value, or one with TaskId 0, is only stored and leaves any open dialog as it
            // is. Any other value dismisses the previous dialog before a new one is shown, so this
            // view keeps at most one delete dialog of its own open.
            set
            {
                _deleteDialogViewModel = value;
                if (_deleteDialogViewModel != null && _deleteDialogViewModel.TaskId != 0)
                {
                    _deleteDialog?.Dismiss();
                    _deleteDialog = new DeleteDialog {ViewModel = _deleteDialogViewModel};
                    _deleteDialog.Show(FragmentManager.BeginTransaction(), "deleteWorkingListDialog");
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            

            ParentActivity.HideActionBar();

            _rootView = this.BindingInflate(Resource.Layout.LedWorkingListLayout, null);
            BindViewModel();
            return _rootView;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<LedWorkingListView, LedWorkingListViewModel>();

            set.Bind(this).For(v => v.DeleteDialogViewModel)
               .To(vm => vm.DeleteDialogViewModel);

            // Apply starts the binding; from then on each change to the view model's
            // DeleteDialogViewModel reaches the setter above.
            set.Apply();
        }
    }
}
