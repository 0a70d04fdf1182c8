/*
 * Hosts the LED and main working-list pages in a pager with paging turned off, and styles two
 * image buttons as its tabs. After the views are found, Title, SelectedTab and InitTabsCompleted
 * are bound to the view model. Setting InitTabsCompleted builds the pager adapter, and setting
 * SelectedTab moves the pager and restyles the buttons. A tab selection only changes the page once
 * an adapter is in place.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V7.Widget;
using ObroMex.Core.Enums;
using ObroMex.Core.Resources;
using ObroMex.Core.ViewModels.WorkingList;
using ObroMex.Droid.CustomControls.Pager;
using ObroMex.Droid.Utiles;
using ObroMex.Droid.Views.Frags.WorkingList.Controls;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SkiaSharp;

namespace ObroMex.Droid.Views.Frags.WorkingList
{
    [MvxFragmentPresentation(typeof(Core.ViewModels.MainViewModel), Resource.Id.content_frame)]
    [Register("MainWorkingListView")]
    public class MainWorkingListView : BaseFragmentView<MainWorkingListViewModel>
    {
        private View _rootView;
        private WorkingListFragmentAdapter _adapter;

        private NonSwipeableViewPager _viewPager;
        private AppCompatImageButton _tabItemLedLightning;
        private AppCompatImageButton _tabItemWorkingList;

        /// <summary>
        /// Backing fields for the two bound properties; each setter acts on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        private WorkingListType _selectedTab;
        private bool _initTabsCompleted;

        public WorkingListType SelectedTab
        {
            get => _selectedTab;
            set
            {
                _selectedTab = value;

                SetSelectedTab();
            }
        }

        public bool InitTabsCompleted
        {
            get => _initTabsCompleted;
            // Every assignment, true or false, replaces the adapter with a fresh one built from
            // the current view model.
            set
            {
                _initTabsCompleted = value;

                SetAdapter();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            
            ParentActivity.HideActionBar();

            _rootView = this.BindingInflate(Resource.Layout.WorkingListLayout, null);

            _viewPager = _rootView.FindViewById<NonSwipeableViewPager>(Resource.Id.viewPagerWorkingList);
            _tabItemLedLightning =
                _rootView.FindViewById<AppCompatImageButton>(Resource.Id.tabItemLedLightning);
            _tabItemWorkingList =
                _rootView.FindViewById<AppCompatImageButton>(Resource.Id.tabItemWorkingList);

            // Runs after the lookups because the bound setters use _viewPager and the tab buttons.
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
            var set = this.CreateBindingSet<MainWorkingListView, MainWorkingListViewModel>();

            set.Bind(this).For(v => v.Title)
               .To(vm => vm.Title);

            set.Bind(this).For(v => v.SelectedTab)
               .To(vm => vm.SelectedTab);

            set.Bind(this).For(v => v.InitTabsCompleted)
               .To(vm => vm.InitializationCompleted);

            set.Apply();
        }

        private void SetAdapter()
        {
            // ChildFragmentManager is used because the pages are fragments nested in this one.
            // With paging off, the page changes only through SetCurrentItem in SetSelectedTab.
            _adapter = new WorkingListFragmentAdapter(ChildFragmentManager, ViewModel);
            _viewPager.PagingEnabled = false;
            _viewPager.OffscreenPageLimit = 0;
            _viewPager.Adapter = _adapter;
        }

        private void SetSelectedTab()
        {
            // Returns before touching the pager or the buttons when the fragment has no parent
            // activity.
            if (ParentActivity == null)
            {
                return;
            }

            // The page index is the selected key's position among the ViewModel.Tabs keys, so that
            // key order must match the adapter's page order. For example, with keys Led then Wand
            // and both pages present, Wand gives index 1. A key that is not found gives -1.
            var selectedIndex = ViewModel.Tabs.Keys.ToList().IndexOf(SelectedTab);
            _viewPager.SetCurrentItem(selectedIndex, false);

            // Only Led and Wand are handled; any other value throws after the pager has already
            // been moved.
            switch (SelectedTab)
            {
                case WorkingListType.Led:
                    SetTabStyle(_tabItemWorkingList, false);
                    SetTabStyle(_tabItemLedLightning, true);
                    break;
                case WorkingListType.Wand:
                    SetTabStyle(_tabItemWorkingList, true);
                    SetTabStyle(_tabItemLedLightning, false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A selected tab gets the #1999D6 background and a white icon tint, an unselected one the
        /// #bae1f3 background and a black tint. Both colours go through AppThemeUtil.GetAppColor.
        /// </summary>
        private void SetTabStyle(AppCompatImageButton tab, bool isSelected)
        {
            
            if (isSelected)
            {
                tab.SetBackgroundColor(AppThemeUtil.GetAppColor("#1999D6"));
                tab.SetColorFilter(Android.Graphics.Color.White);
            }
            else
            {
                tab.SetBackgroundColor(AppThemeUtil.GetAppColor("#bae1f3"));
                tab.SetColorFilter(Android.Graphics.Color.Black);
            }
        }
    }
}
