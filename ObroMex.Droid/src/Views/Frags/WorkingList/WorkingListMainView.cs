/*
 * Shows the main working list, either as a pager page or on its own in the content frame, and
 * opens a delete confirmation dialog when the view model publishes a delete request. BindViewModel
 * links DeleteDialogViewModel and Title to the view model. OnDestroy hides the action bar once
 * more before the base teardown.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using ObroMex.Core.Models.WorkingList;
using ObroMex.Core.Resources;
using ObroMex.Core.ViewModels.WorkingList;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Droid.CustomControls.Dialogs.WorkingList;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.ViewModels;
using Debug = System.Diagnostics.Debug;

namespace ObroMex.Droid.Views.Frags.WorkingList
{
    [MvxFragmentPresentation(typeof(Core.ViewModels.MainViewModel), Resource.Id.content_frame)]
    [Register("WorkingListMainView")]
    public class WorkingListMainView : BaseFragmentView<WorkingListMainViewModel>
    {
        private View _rootView;
        private DeleteDialog _deleteDialog;
        private DeleteDialogViewModel _deleteDialogViewModel;


        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get => _deleteDialogViewModel;
            set
            {
                // Null, or a TaskId of 0, is stored without any effect on the screen. Any other
                // value dismisses the previous dialog and shows a new one under the tag
                // deleteWorkingListDialog.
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

            // BindingInflate lets bindings in the layout use this fragment's DataContext, which
            // the pager adapter sets when it creates the page.
            _rootView = this.BindingInflate(Resource.Layout.WorkListMainLayout, null);

            BindViewModel();
            
            return _rootView;
        }

        public override void OnDestroy()
        {
            ParentActivity.HideActionBar();
            base.OnDestroy();
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<WorkingListMainView, WorkingListMainViewModel>();

            // Each change to the view model's DeleteDialogViewModel reaches the setter above once
            // Apply has run.
            set.Bind(this).For(v => v.DeleteDialogViewModel)
               .To(vm => vm.DeleteDialogViewModel);

            set.Bind(this).For(v => v.Title)
               .To(vm => vm.Title);

            set.Apply();
        }
    }
}
