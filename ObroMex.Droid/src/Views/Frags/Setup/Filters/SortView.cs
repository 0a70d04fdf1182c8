/*
 * Shows the sort options over the main content frame and adds them to the back stack. While its
 * view exists, the support action bar is hidden and the navigation drawer is locked closed.
 * OnDestroyView shows the bar and unlocks the drawer again.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using ObroMex.Core;
using ObroMex.Core.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.ViewModels.Setup.Filters;
using ObroMex.Droid.Utiles;

namespace ObroMex.Droid.Views.Frags.Setup.Filters
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true)]
    [Register("SortView")]
    public class SortView : BaseFragmentView<SortViewModel> 
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ((AppCompatActivity)ParentActivity).SupportActionBar.Hide();
            // Runs before base.OnCreateView. The cast above needs the host activity to be an
            // AppCompatActivity.
            ParentActivity.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.filtering_sort_view, null);
            // Applies a binding set, with no member bindings, after the layout is inflated.
            BindViewModel();
            return view;
        }

        private void BindViewModel()
        {
            CreateBindingSet<SortView, SortViewModel>()
                .Apply();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ((AppCompatActivity)ParentActivity).SupportActionBar.Show();
            // Reverses the changes made in OnCreateView: the action bar is shown above and the
            // drawer is unlocked here.
            ParentActivity.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
        }
    }
}
