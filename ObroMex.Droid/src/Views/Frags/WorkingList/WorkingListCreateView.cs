/*
 * Shows the screen for creating a working list, presented with back-stack addition on, and opens
 * the add-animals and add-report dialogs when its view model supplies their view models. After the
 * first layout pass it places a blocker over the main layout for view-only users. OnCreateView
 * registers the layout listener and then binds the two dialog properties, whose setters do the
 * dialog work.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using ObroMex.Core.Enums;
using ObroMex.Core.ViewModels.WorkingList;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.Dialogs.WorkingList;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Localization;
using Android.Support.Design.Widget;
using ObroMex.Core.Resources;
using ObroMex.Droid.Views.Frags.WorkingList.Controls;
using ObroMex.Droid.Utiles;
using MvvmCross.Commands;

namespace ObroMex.Droid.Views.Frags.WorkingList
{
    [MvxFragmentPresentation(typeof(Core.ViewModels.MainViewModel), Resource.Id.content_frame, true)]
    [Register("WorkingListCreateView")]
    public class WorkingListCreateView : BaseFragmentView<WorkingListCreateViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private View _rootView;
        private ViewGroup _mainLayout;

        /// <summary>
        /// Each dialog field holds the dialog last shown from the matching property; a newly shown
        /// dialog replaces the old one.
        /// </summary>
        private WorkingListAddAnimalsDialog _addAnimalsDialog;
        private WorkingListAddAnimalsViewModel<WorkingListCreateViewModel> _workingListAddAnimalsViewModel;

        private WorkingListAddReportDialog _addReportDialog;
        private WorkingListAddReportViewModel<WorkingListCreateViewModel> _workingListAddReportViewModel;

        public WorkingListAddAnimalsViewModel<WorkingListCreateViewModel> WorkingListAddAnimalsViewModel
        {
            get => _workingListAddAnimalsViewModel;
            set
            {
                _workingListAddAnimalsViewModel = value;
                // A dialog is shown only when IsOpen is false. For a null value the condition is
                // null, not false, so nothing is shown and any open dialog stays. Otherwise the
                // previous dialog is dismissed first, keeping one at a time.
                if (_workingListAddAnimalsViewModel?.IsOpen == false)
                {
                    _addAnimalsDialog?.Dismiss();
                    _addAnimalsDialog = new WorkingListAddAnimalsDialog {ViewModel = _workingListAddAnimalsViewModel};
                    _addAnimalsDialog.Show(FragmentManager.BeginTransaction(), "workingListAddAnimalsDialog");
                }
            }
        }

        public WorkingListAddReportViewModel<WorkingListCreateViewModel> WorkingListAddReportViewModel
        {
            get => _workingListAddReportViewModel;
            set
            {
                _workingListAddReportViewModel = value;
                // Same rule as WorkingListAddAnimalsViewModel, with its own dialog field and tag.
                if (_workingListAddReportViewModel?.IsOpen == false)
                {
                    _addReportDialog?.Dismiss();
                    _addReportDialog = new WorkingListAddReportDialog {ViewModel = _workingListAddReportViewModel};
                    _addReportDialog.Show(FragmentManager.BeginTransaction(), "workingListAddReportDialog");
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);

            ParentActivity.HideActionBar(true);

            _rootView = this.BindingInflate(Resource.Layout.WorkingListCreateView, null);

            _mainLayout = _rootView.FindViewById<ViewGroup>(Resource.Id.workingListCreateView);

            // Registered on the main layout so that OnGlobalLayout runs once the layout has been
            // measured and placed.
            _mainLayout.ViewTreeObserver.AddOnGlobalLayoutListener(this);

            BindViewModel(); 

            return _rootView;
        }

        public void OnGlobalLayout()
        {
            // The listener removes itself first, because global layout fires on every layout pass
            // and the blocker must be added only once.
            _mainLayout.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);

            // ViewModel is read here, after the first layout, rather than in OnCreateView.
            // View-only users get AddBlocker over _mainLayout, using the root view's context.
            if (ViewModel.IsViewOnlyUser)
            {
                AddBlocker(_mainLayout, _rootView.Context);
            }
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<WorkingListCreateView, WorkingListCreateViewModel>();

            set.Bind(this).For(v => v.WorkingListAddAnimalsViewModel)
               .To(vm => vm.WorkingListAddAnimalsViewModel);

            set.Bind(this).For(v => v.WorkingListAddReportViewModel)
               .To(vm => vm.WorkingListAddReportViewModel);

            set.Apply();
        }
    }
}
