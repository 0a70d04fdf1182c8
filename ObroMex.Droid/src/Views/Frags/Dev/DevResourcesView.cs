/*
 * Hosts the developer resource pages inside the main screen's content frame. It inflates its bound
 * layout, finds the pager in it, and fills the pager with an adapter that builds the icon and font
 * pages around this fragment's ResourcesViewModel.
 */
#region

using Android.OS;
using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Dev;
using ObroMex.Droid.CustomControls.Pager;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Binding.BindingContext;

#endregion

namespace ObroMex.Droid.Views.Frags.Dev
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, false)]
    [Android.Runtime.Register(nameof(DevResourcesView))]
    public class DevResourcesView : MvxFragment<ResourcesViewModel>
    {
        private View _rootView;
        private NonSwipeableViewPager _viewPager;
        private DevResourcesViewFragmentAdapter _adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _rootView = this.BindingInflate(Resource.Layout.DevResourcesView, null);
            _viewPager = _rootView.FindViewById<NonSwipeableViewPager>(Resource.Id.ViewPager);

            // ChildFragmentManager is used because the pages are fragments nested inside this one.
            _adapter = new DevResourcesViewFragmentAdapter(ChildFragmentManager, ViewModel);

            _viewPager.PagingEnabled = true;
            // With only two pages, a limit of one also keeps the off-screen page alive.
            _viewPager.OffscreenPageLimit = 1;
            _viewPager.Adapter = _adapter;

            return _rootView;
        }
    }
}
