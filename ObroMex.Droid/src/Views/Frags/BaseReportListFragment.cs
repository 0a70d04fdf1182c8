/*
 * Base class for report list screens that show one report list per application package in a
 * carousel the user cannot swipe directly. OnCreateView inflates the layout given by ResId and
 * looks up the toolbar, carousel, page indicator and other controls. Items and CurrentItemIndex
 * use those controls, so they must only be set after the view exists. Swipes on the toolbar's
 * portrait and landscape layouts start the view model's navigation; the listeners are made in
 * OnResume and detached in OnPause. While the fragment is resumed the screen follows the sensor,
 * and each orientation sets the action bar, the margins and the view model's Short or Long display
 * type.
 */
using Android.Content.Res;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Orientation = Android.Content.Res.Orientation;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Reports;
using ObroMex.Droid.Adapters;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.PageIndicator;
using ObroMex.Droid.CustomControls.Pager;
using ObroMex.Droid.CustomControls.Reports;
using ObroMex.Droid.CustomControls.Swipe;
using ObroMex.Droid.CustomControls.Toolbar;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Views;
using System.Collections.Generic;
using SwipeRefreshLayout = Android.Support.V4.Widget.SwipeRefreshLayout;
using View = Android.Views.View;

namespace ObroMex.Droid.Views.Frags
{
    public abstract class BaseReportListFragment<T> : BaseFragmentView<T> where T : BaseReportListViewModel
    {
        /// <summary>
        /// Layout resource that OnCreateView inflates; it must contain every id looked up there.
        /// </summary>
        protected abstract int ResId { get; }

        protected ReportToolbar CurrentToolbar { get; private set; }
        protected SwipeRefreshLayout CurrentRefershControl { get; private set; }
        protected NonSwipeableViewPager CurrentCarousel { get; private set; }
        protected CirclePageIndicator CurrentPager { get; private set; }
        protected ImageView CurrentBackgroundImg { get; private set; }
        protected CustomSortFilterControl CurrentSortFilterControl { get; private set; }
        protected FloatingActionButton CurrentFabBtn { get; private set; }
        protected View CurrentRootView { get; private set; }

        protected ViewGroup CurrentMainLayout { get; private set; }

        /// <summary>
        /// Set and checked by the swipe handlers.
        /// </summary>
        private bool _ignore;

        SwipeTouchListener _toolbarPortraitTouchListener;
        SwipeTouchListener _toolbarLandscapeTouchListener;
        private ViewPagerAdapter _adapter;
        private int _currentItemIndex;
        private Dictionary<ApplicationPackage, WrapperReportList> _items;

        public int CurrentItemIndex {
            get => _currentItemIndex;
            set {
                _currentItemIndex = value;
                // Moves the carousel with a smooth scroll, and moves the dot indicator to the same
                // index.
                CurrentCarousel.SetCurrentItem(_currentItemIndex, true);
                CurrentPager.SetCurrentItem(_currentItemIndex);
            }
        }
        
        public Dictionary<ApplicationPackage, WrapperReportList> Items {
            get => _items;
            set {
                _items = value;
                // A null dictionary is stored but leaves the current adapter and pages in place.
                if (_items != null) {
                    var fragments = new List<IMvxView>();
                    foreach (var i in _items) {
                        // Each dictionary entry becomes one page, in enumeration order. Opening
                        // something inside a page closes the view model's action list.
                        fragments.Add(new ReportListFragment {DataContext = i.Value, OnOpen = () => ViewModel.IsActionListOpen = false});
                    }

                    // The child fragment manager is used because the pages are fragments nested in
                    // this one.
                    _adapter = new ViewPagerAdapter(ChildFragmentManager, fragments);
                    // The pager keeps no saved instance state of its own, so its page is set only
                    // through CurrentItemIndex.
                    CurrentCarousel.SaveEnabled = false;
                    CurrentCarousel.Adapter = _adapter;
                    CurrentPager.SetViewPager(CurrentCarousel);
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded. The binding-inflated layout becomes the root so the
            // bindings in it use this fragment's binding context.
            base.OnCreateView(inflater, container, savedInstanceState);

            CurrentRootView = this.BindingInflate(ResId, null);
            AppThemeUtil.AddGradientBackGround(CurrentRootView);

            CurrentMainLayout = CurrentRootView.FindViewById<ViewGroup>(Resource.Id.LayoutMain);
            CurrentFabBtn = CurrentRootView.FindViewById<FloatingActionButton>(Resource.Id.FabButton);
            CurrentToolbar = CurrentRootView.FindViewById<ReportToolbar>(Resource.Id.ToolbarReports);
            CurrentCarousel = CurrentRootView.FindViewById<NonSwipeableViewPager>(Resource.Id.LayoutReportListReportsCarousel);
            // Page changes happen only through CurrentItemIndex, which the toolbar swipes drive
            // through the view model.
            CurrentCarousel.PagingEnabled = false;
            CurrentRefershControl = CurrentRootView.FindViewById<SwipeRefreshLayout>(Resource.Id.MainSwipe);
            CurrentPager = CurrentRootView.FindViewById<CirclePageIndicator>(Resource.Id.LayoutReportListReportsCarouselIndicators);
            CurrentPager.Enabled = false;
            CurrentPager.SetFillColor(AppThemeUtil.GetAppColor("#EBEAEB"));
            CurrentPager.SetSnap(false);
            CurrentPager.SaveEnabled = false;
            CurrentBackgroundImg = CurrentRootView.FindViewById<ImageView>(Resource.Id.LayoutReportListBackgroundImg);
            CurrentSortFilterControl = CurrentRootView.FindViewById<CustomSortFilterControl>(Resource.Id.ListReportsCustomSortFilter);
            // Shows the action bar; ChangeOrientation hides it again in landscape once the
            // fragment resumes.
            ParentActivity.HideActionBar(false);
            // Paired with the unsubscribe in OnDestroyView, so the activity does not keep a
            // handler into a destroyed view.
            ParentActivity.SearchOpen += SearchOpen;
            return CurrentRootView;
        }

        public override void OnDestroyView()
        {
            CurrentRootView = null;
            CurrentFabBtn = null;
            CurrentMainLayout = null;
            ParentActivity.SearchOpen -= SearchOpen;
            // CurrentToolbar is not cleared above, so it is still available here to detach the
            // listeners before they are disposed.
            RemoveSwipeTouchListener(CurrentToolbar.ToolbarPortraitLayout, _toolbarPortraitTouchListener);
            RemoveSwipeTouchListener(CurrentToolbar.ToolbarLandscapeLayout, _toolbarLandscapeTouchListener);
            // The listeners are made in OnResume, so they are null if the view never reached
            // OnResume before being destroyed.
            _toolbarLandscapeTouchListener?.Dispose();
            _toolbarPortraitTouchListener?.Dispose();

            base.OnDestroyView();
        }

        public override void OnResume()
        {
            // Set before base.OnResume so the screen can rotate while this fragment is shown;
            // OnPause pins it back to portrait.
            ParentActivity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;


            base.OnResume();
            // New listeners are made on every resume and attached to whichever toolbar layouts
            // exist.
            _toolbarPortraitTouchListener = new SwipeTouchListener(Context);
            _toolbarLandscapeTouchListener = new SwipeTouchListener(Context);
            AddSwipeTouchListener(CurrentToolbar.ToolbarPortraitLayout, _toolbarPortraitTouchListener);
            AddSwipeTouchListener(CurrentToolbar.ToolbarLandscapeLayout, _toolbarLandscapeTouchListener);
            // Applies the current orientation, because the device may have been turned while the
            // fragment was paused.
            ChangeOrientation(ParentActivity.Resources.Configuration.Orientation);
        }

        public override void OnPause()
        {
            ParentActivity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            base.OnPause();
            // Detached so that swipes on the toolbar do nothing while the fragment is paused.
            RemoveSwipeTouchListener(CurrentToolbar.ToolbarPortraitLayout, _toolbarPortraitTouchListener);
            RemoveSwipeTouchListener(CurrentToolbar.ToolbarLandscapeLayout, _toolbarLandscapeTouchListener);
            // Portrait is forced on pause to restore the action bar and Short display type before the
            // screen is pinned to portrait.
            ChangeOrientation(Orientation.Portrait);
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            ChangeOrientation(newConfig.Orientation);
            // After the layout is adjusted, the view model receives the orientation converted to
            // the core enum.
            var orientation = ViewsHelper.ConvertToCoreOrientation(newConfig.Orientation);
            ViewModel.SendGoogleAnalyticOrientationChanged(orientation);
        }

        /// <summary>
        /// Handler for the activity's SearchOpen event. Opening or closing the search also closes
        /// the action list.
        /// </summary>
        public void SearchOpen(bool isOpen)
        {
            ViewModel.IsSearchOpen = isOpen;
            ViewModel.IsActionListOpen = false;
        }

        void ChangeOrientation(Orientation orientation)
        {
            // Example: landscape hides the action bar, sets the background image's first margin to
            // -10 instead of 0, and picks Long. Portrait shows the action bar and picks Short.
            var displayType = ReportType.Short;
            var isPortrait = orientation == Orientation.Portrait;

            ParentActivity.HideActionBar(!isPortrait);
                

            // These three controls get the same margins in both orientations.
            AppThemeUtil.SetMargin(CurrentToolbar, 10, null, 10);
            AppThemeUtil.SetMargin(CurrentRefershControl, 10, null, 10);
            AppThemeUtil.SetMargin(CurrentSortFilterControl, 10, null, 10);
            if (isPortrait)
                AppThemeUtil.SetMargin(CurrentBackgroundImg, 0, null, 10);
            else {
                AppThemeUtil.SetMargin(CurrentBackgroundImg, -10, null, 10);
                displayType = ReportType.Long;
            }
            // ChangeDisplayType is called only when the type differs, so repeated calls with the
            // same orientation do nothing to the view model.
            if (ViewModel.ReportDisplayType != displayType)
                ViewModel.ChangeDisplayType(displayType);
        }

        void OnSwipeRight()
        {
            try
            {
                // A swipe that arrives while the flag is set is dropped.
                if (_ignore)
                    return;

                ViewModel.IsActionListOpen = false;
                _ignore = true;
                // The navigation is started without being awaited. The finally block then clears
                // the flag on every path, including the early return.
                ViewModel.GoToListFromSwipeRight().SafeFireAndForget(true);
            }
            finally
            {
                _ignore = false;
            }
        }
        void OnSwipeLeft()
        {
            try
            {
                if (_ignore)
                    return;

                ViewModel.IsActionListOpen = false;
                _ignore = true;
                // Mirror of OnSwipeRight that calls the left-swipe navigation instead.
                ViewModel.GoToListFromSwipeLeft().SafeFireAndForget(true);
            }
            finally
            {
                _ignore = false;
            }
        }

        void AddSwipeTouchListener(ViewGroup view, SwipeTouchListener touchListener)
        {
            // Removing first keeps the handlers from being subscribed twice when the same listener
            // is added again.
            RemoveSwipeTouchListener(view, touchListener);
            // A null layout leaves the listener unattached and unsubscribed.
            if (view == null)
                return;

            touchListener.SwipeLeft += OnSwipeLeft;
            touchListener.SwipeRight += OnSwipeRight;
            view.SetOnTouchListener(touchListener);
        }

        void RemoveSwipeTouchListener(ViewGroup view, SwipeTouchListener touchListener)
        {
            // Does nothing when either argument is null, which is the case for the listeners
            // before the first OnResume.
            if (touchListener == null || view == null)
                return;

            touchListener.SwipeLeft -= OnSwipeLeft;
            touchListener.SwipeRight -= OnSwipeRight;
            // Clears whatever touch listener the view has, not only the given one.
            view.SetOnTouchListener(null);
        }
        
    }
}
