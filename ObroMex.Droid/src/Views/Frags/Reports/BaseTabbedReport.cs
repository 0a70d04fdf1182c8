/*
 * Base class for report screens whose pages sit in a ViewPager the user cannot swipe, so pages
 * change only from code. OnCreateView inflates the layout named by ResId with bindings, finds the
 * pager, builds its adapter from the view model and adds a gradient background. Subclasses then
 * use RootView, ViewPager and SetTabStyle for their own tab buttons. Configuration changes are
 * passed to Orientation, whose setter adjusts the parent activity's search bar, action bar and
 * drawer.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using ObroMex.Core.Converters;
using ObroMex.Droid.Adapters;
using ObroMex.Droid.CustomControls.Pager;
using ObroMex.Droid.Utiles;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using System;

namespace ObroMex.Droid.Views.Frags.Reports
{
    public abstract class BaseTabbedReport<VM> : BaseFragmentView<VM>
        where VM : MvxViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the last value given to the Orientation setter; it keeps the enum default until a
        /// configuration change arrives.
        /// </summary>
        private Orientation _orientation;

        #endregion

        #region Protected fields

        /// <summary>
        /// Assigned in OnCreateView; subclasses look up their own views in it after calling
        /// base.OnCreateView.
        /// </summary>
        protected View RootView;

        #endregion

        #region Protected abstract properties

        /// <summary>
        /// Layout each subclass supplies; it must contain a NonSwipeableViewPager with id
        /// viewpager, because OnCreateView looks that view up.
        /// </summary>
        protected abstract int ResId { get; }

        #endregion

        #region Protected properties
        protected NonSwipeableViewPager ViewPager { get; set; }
        protected ViewPagerAdapter ViewPagerAdapter { get; set; }

        #endregion

        #region Public properties

        public Orientation Orientation
        {
            get => _orientation;
            // Every assignment runs OnOrientationChanged, even when the value is the same.
            set
            {
                _orientation = value;
                OnOrientationChanged();
            }
        }

        #endregion

        #region Overriden methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with a null parent, so it is not attached to container here; the returned
            // view is attached by the fragment framework.
            RootView = this.BindingInflate(ResId, null);

            ViewPager = RootView.FindViewById<NonSwipeableViewPager>(Resource.Id.viewpager);

            // Lets subclasses add their own items in OnCreateOptionsMenu.
            HasOptionsMenu = true;

            // The pager must be found before SetAdapter, which configures it.
            SetAdapter();
            SetBackgroundImage();

            return RootView;
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // Goes through the property so the action bar and drawer are updated.
            Orientation = newConfig.Orientation;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A selected tab gets one theme color with a white icon tint, and an unselected tab
        /// another color with a black tint; callers pass each tab button with whether it is the
        /// current one.
        /// </summary>
        protected void SetTabStyle(AppCompatImageButton tab, bool isSelected)
        {
            if (isSelected)
            {
                Color selectedColor = AppThemeUtil.GetAppColor("#006F64");
                tab.SetBackgroundColor(selectedColor);
                tab.SetColorFilter(Color.White);
            }
            else
            {
                Color selectedColor = AppThemeUtil.GetAppColor("#EBEAEB");

                tab.SetBackgroundColor(selectedColor);
                tab.SetColorFilter(Color.Black);
            }
        }

        private void OnOrientationChanged()
        {
            // Any open search bar is closed first on an orientation change.
            if (ParentActivity.IsSearchOpen)
            {
                ParentActivity.CloseSearchBar();
            }

            // Portrait and landscape both show the action bar and unlock the drawer; any other
            // orientation value leaves them as they are.
            switch (Orientation)
            {
                case Orientation.Portrait:
                    ParentActivity.SupportActionBar.Show();
                    ParentActivity.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
                    break;
                case Orientation.Landscape:
                    ParentActivity.SupportActionBar.Show();
                    ParentActivity.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
                    break;
            }
        }

        private void SetAdapter()
        {
            // With swiping off, pages change only through SetCurrentItem calls, such as those made
            // by subclasses.
            ViewPager.PagingEnabled = false;
            ViewPagerAdapter = new ViewPagerAdapter(ChildFragmentManager, ViewModel);
            // The offscreen limit equals the page count, so every page stays alive; for example, 2
            // pages give a limit of 2. Math.Max stops the limit from going negative.
            ViewPager.OffscreenPageLimit = Math.Max(ViewPagerAdapter.Count, 0);
            ViewPager.Adapter = ViewPagerAdapter;
            // Opens on the first page without a scroll animation.
            ViewPager.SetCurrentItem(0, false);
        }

        private void SetBackgroundImage()
        {
            RootView.AddGradientBackGround();
        }

        #endregion
    }
}
