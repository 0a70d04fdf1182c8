/*
 * Base fragment for entity cards. It inflates the layout given by ResId with bindings, looks up
 * the image header, toolbar, non-swipeable pager and tab strip, fills the pager from the view
 * model, and then styles the header. Subclasses reach those views through the protected properties
 * and call SetTabStyle and SetTabsVisibility to drive their tabs. Setting Orientation reruns the
 * portrait or landscape layout. A view model flagged FromPresenter skips the toolbar, action bar
 * and drawer changes.
 */
using System;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using ObroMex.Core.Enums;
using ObroMex.Droid.Adapters;
using ObroMex.Droid.CustomControls.Pager;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.Cards
{
    public abstract class BaseEntityCardView<T> : BaseFragmentView<T> where T : MvvmCross.ViewModels.MvxViewModel, Core.ViewModels.Cards.IBaseEntityCardViewModel
    {
        /// <summary>
        /// Layout resource inflated in OnCreateView. It must contain the four view ids looked up
        /// there, because the header, pager and tab views are then used directly.
        /// </summary>
        public abstract int ResId { get; }

        protected ViewPagerAdapter ViewPagerAdapter { get; private set; }
        protected View RootView { get; private set; }
        protected ViewGroup PlaceholderImg { get; private set; }
        protected ViewGroup CardToolbar { get; private set; }
        protected NonSwipeableViewPager ViewPager { get; private set; }
        protected ViewGroup TabsLayout { get; private set; }

        /// <summary>
        /// Backing field for Orientation. It is written only through the property setter, so every
        /// change runs OnOrientationChanged.
        /// </summary>
        private CoreOrientation _orientation;


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            HasOptionsMenu = true;
            // Inflated without a parent. The fragment returns it for the host to attach.
            RootView = this.BindingInflate(ResId, null);

            PlaceholderImg = RootView.FindViewById<ViewGroup>(Resource.Id.ImgLayout);
            CardToolbar = RootView.FindViewById<ViewGroup>(Resource.Id.card_toolbar);
            ViewPager = RootView.FindViewById<NonSwipeableViewPager>(Resource.Id.card_view_pager);
            TabsLayout = RootView.FindViewById<ViewGroup>(Resource.Id.tabsLayout);

            // Both steps use the views found above, so they must run after the lookups.
            SetAdapter();
            SetBackgroundImage();

            return RootView;
        }
        protected void SetTabStyle(AppCompatImageButton tab, bool isSelected)
        {
            // The two branches differ only in background color and icon tint: white tint on the
            // selected tab, black otherwise.
            if (isSelected)
            {
                Color tabColor = AppThemeUtil.GetAppColor("#006F64");
                tab.SetBackgroundColor(tabColor);
                tab.SetColorFilter(Color.White);
            }
            else
            {
                Color tabColor = AppThemeUtil.GetAppColor("#EBEAEB");
                tab.SetBackgroundColor(tabColor);
                tab.SetColorFilter(Color.Black);
            }
        }

        /// <summary>
        /// Uses Gone rather than Invisible, so hidden tabs give their space back to the rest of the
        /// layout.
        /// </summary>
        protected void SetTabsVisibility(bool isVisibility)
        {
            if (isVisibility)
            {
                TabsLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                TabsLayout.Visibility = ViewStates.Gone;
            }
        }

        #region Private methods
        private void SetAdapter()
        {
            // Swipe paging is off, so pages change only through SetCurrentItem calls.
            ViewPager.PagingEnabled = false;
            ViewPagerAdapter = new ViewPagerAdapter(ChildFragmentManager, ViewModel);
            // Keeps every page alive off screen, so switching tabs does not recreate child
            // fragments. Math.Max keeps the value from going negative.
            ViewPager.OffscreenPageLimit = Math.Max(ViewPagerAdapter.Count, 0);
            ViewPager.Adapter = ViewPagerAdapter;
            ViewPager.SetCurrentItem(0, false);
        }

        private void SetBackgroundImage()
        {
            // Cards flagged FromPresenter hide their own toolbar and skip the header image and
            // gradient.
            if (ViewModel.FromPresenter)
            {
                CardToolbar.Visibility = ViewStates.Gone;
                return;
            }
            

            PlaceholderImg.SetBackgroundResource(Resource.Drawable.ic_quince);
            AppThemeUtil.AddGradientBackGround(RootView);
        }

        private void OnOrientationChanged()
        {
            // Any open search bar is closed first so it does not stay open across the layout
            // change.
            if (ParentActivity.IsSearchOpen) ParentActivity.CloseSearchBar();

            // Tabs show only in portrait. Landscape and any other value hide them.
            SetTabsVisibility(Orientation == CoreOrientation.Portrait);

            switch (Orientation)
            {
                case CoreOrientation.Portrait:
                PlaceholderImg.SetMargin(left: 8, right: 8);
                ViewPager.SetMargin(left: 5, right: 5);

                    // Margins are set for every card, but FromPresenter cards stop here and leave
                    // the toolbar, action bar and drawer untouched.
                    if (ViewModel.FromPresenter)
                        return;

                    if (CardToolbar != null)
                        CardToolbar.Visibility = ViewStates.Visible;

                    // Portrait restores the action bar and unlocks the drawer. Landscape hides the
                    // bar and locks the drawer closed.
                    ParentActivity.SupportActionBar.Show();
                    ParentActivity.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeUnlocked);
                    break;

                case CoreOrientation.Landscape:
                    PlaceholderImg.SetMargin(left: 0, right: 0);
                    ViewPager.SetMargin(left: 0, right: 0);

                    if (ViewModel.FromPresenter)
                        return;

                    if (CardToolbar != null)
                        CardToolbar.Visibility = ViewStates.Gone;
                    ParentActivity.SupportActionBar.Hide();
                    ParentActivity.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                    break;
            }
        }
        #endregion

        #region Bindings
        public CoreOrientation Orientation
        {
            get => _orientation;
            // Every assignment, even of the same value, reruns OnOrientationChanged. That method
            // uses the views found in OnCreateView, so this should only be set after them.
            set
            {
                _orientation = value;
                OnOrientationChanged();
            }
        }
        #endregion  
    }
}
