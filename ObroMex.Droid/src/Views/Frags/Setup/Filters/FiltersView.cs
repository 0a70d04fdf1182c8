/*
 * Hides the action bar and locks the drawer closed while the filter screen is up, then restores
 * both in OnDestroyView. Each OnCreateView makes a new non-cancelable filter dialog and binds
 * FilterDailogViewModel to the view model's filter dialog view model, so a non-null value from the
 * view model opens that dialog unless it is already showing.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Setup.Filters;
using ObroMex.Droid.CustomControls.Dialogs;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Setup.Filters
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register(nameof(FiltersView))]
    public class FiltersView : BaseFragmentView<FiltersViewModel>
    {
        #region FILED
        private DailogFilter _filterDailog;
        private BaseFilterDailogViewModel _filterDailogViewModel;
        /// <summary>
        /// A non-null value shows the filter dialog only if it is not already open, using the view
        /// model's current dialog view model.
        /// </summary>
        public BaseFilterDailogViewModel FilterDailogViewModel
        {
            get => _filterDailogViewModel;
            set
            {
                _filterDailogViewModel = value;
                if (_filterDailogViewModel != null)
                {
                    // IsShow keeps the same dialog from being shown a second time when the bound
                    // value is set again while it is open.
                    if (!_filterDailog.IsShow)
                    {
                        _filterDailog.ViewModel = ViewModel.FilterDialogViewModel;
                        // The fixed tag "filterDailog" names the dialog fragment in the fragment
                        // manager.
                        _filterDailog.Show(FragmentManager.BeginTransaction(), "filterDailog");
                    }
                }
            }

        } 
        #endregion

        #region METHOD
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            ((AppCompatActivity)ParentActivity).SupportActionBar.Hide();
            ParentActivity.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);

            base.OnCreateView(inflater, container, savedInstanceState);
            var rootView = this.BindingInflate(Resource.Layout.filter, null);

            // Not cancelable, so a back press or outside tap cannot close it.
            _filterDailog = new DailogFilter
            {
                Cancelable = false,
            };

            // Binding comes after the dialog is created, since applying the set can run the setter
            // at once and the setter reads _filterDailog.
            BindViewModel();

            return rootView;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<FiltersView, FiltersViewModel>();
            set.Bind(this).For(v => v.FilterDailogViewModel).To(vm => vm.FilterDialogViewModel);
            set.Apply();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ((AppCompatActivity)ParentActivity).SupportActionBar.Show();
            // Undoes the lock set in OnCreateView so other screens can open the drawer again.
            ParentActivity.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
        } 
        #endregion
    }
}
