/*
 * Hosts a cow's card as a fragment in the main activity's content frame. It switches a pager
 * between the events, chart and details pages through three image buttons, and offers an actions
 * menu built from the view model. Bindings push the title, selected tab, orientation and
 * initialization flag into the view. Setting SelectedTab moves the pager, shows only the tabs the
 * view model lists, styles the chosen tab and requests landscape for the chart and portrait
 * otherwise. The fragment follows the parent activity's search event while its view exists and
 * hides the tab strip while search is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using ObroMex.Core.Enums;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Cards.CowCards
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("CowCardView")]
    public class CowCardView : BaseEntityCardView<CowCardViewModel>
    {
        /// <summary>
        /// Found in OnCreateView and updated on every SetSelectedTab call.
        /// </summary>
        AppCompatImageButton _tabItemEvents;
        AppCompatImageButton _tabItemDetails;
        AppCompatImageButton _tabItemGraph;

        /// <summary>
        /// Captured when the options menu is created; the submenu is refilled each time the menu is
        /// prepared.
        /// </summary>
        IMenuItem _moreActionsItem;
        ISubMenu _subMenu;

        CardTabs _selectedTab;

        /// <summary>
        /// Bound to the view model's SelectedTab; every assignment, even of the same value,
        /// reapplies pager position, tab visibility, styles and orientation.
        /// </summary>
        public CardTabs SelectedTab
        {
            get => _selectedTab;
            set
            {
                _selectedTab = value;
                SetSelectedTab();
            }
        }

        public override int ResId => Resource.Layout.card_cow_view;

        /// <summary>
        /// Order must match the pager's page order: SetSelectedTab uses the index here as the page
        /// position, so Events is 0, Chart 1, Details 2.
        /// </summary>
        List<CardTabs> _tabMapping = new List<CardTabs>()
        {
            CardTabs.Events,
            CardTabs.Chart,
            CardTabs.Details
        };

        #region overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _tabItemEvents = RootView.FindViewById<AppCompatImageButton>(Resource.Id.tab_item_events);
            _tabItemGraph = RootView.FindViewById<AppCompatImageButton>(Resource.Id.tab_item_graph);
            _tabItemDetails = RootView.FindViewById<AppCompatImageButton>(Resource.Id.tab_item_details);
            // Removing before adding keeps a single subscription if OnCreateView runs again on the
            // same fragment instance.
            ParentActivity.SearchOpen -= ParentActivityOnSearchOpen;
            ParentActivity.SearchOpen += ParentActivityOnSearchOpen;

            // Bindings come after the buttons are found because the SelectedTab binding can run
            // SetSelectedTab at once, and that method uses them.
            BindViewModel();
            
            return RootView;
        }              

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.maintop_menu, menu);

            // Search is not offered on the card.
            menu.FindItem(Resource.Id.mnuMaintopSearch).SetVisible(false);

            _moreActionsItem = menu.FindItem(Resource.Id.actionMore);
            _subMenu = _moreActionsItem.SubMenu;
            CheckIfCardHasOptionMenuAndRemoveIfNecessary();

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            // With no setup menus the More item is hidden; otherwise the submenu is cleared first
            // so the entries are not added twice on repeated preparation.
            if (ViewModel?.SetupMenus == null || ViewModel.SetupMenus.Count == 0)
            {
                _moreActionsItem.SetVisible(false);
            }
            else
            {
                _subMenu.Clear();

                foreach (var item in ViewModel?.SetupMenus)
                {
                    var icon = AppThemeUtil.GetIcon(Context, item.IconName);
                    _subMenu.Add(item.Title).SetIcon(icon);
                }
            }

            base.OnPrepareOptionsMenu(menu);
        }

        public void CheckIfCardHasOptionMenuAndRemoveIfNecessary()
        {
            // Culled animals get no actions menu. This runs once the view model is initialized,
            // which can be before the menu exists, and again when the menu is created; it only
            // ever hides the item.
            if (ViewModel?.EntityInfo != null && ViewModel.EntityInfo.IsCulled)
            {
                _moreActionsItem?.SetVisible(false);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Submenu items are added with a title only, so the tapped item is matched back to its
            // setup menu by title text; the first match wins if titles repeat.
            ViewModel.SetupMenus.FirstOrDefault(s => s.Title == item.ToString())?.Command?.Execute(null);

            return base.OnOptionsItemSelected(item);
        }

        public override void OnResume()
        {
            base.OnResume();

            // Restores landscape on return to the chart tab, for example after OnPause had set
            // portrait.
            if (SelectedTab == CardTabs.Chart &&
                ParentActivity.RequestedOrientation != ScreenOrientation.Landscape)
            {
                ParentActivity.RequestedOrientation = ScreenOrientation.Landscape;
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            // When the chart asks to ignore orientation, pausing keeps the current orientation;
            // otherwise the activity and the view model go back to portrait.
            if (ViewModel.CardChartVm != null &&
                ViewModel.CardChartVm.IgnoreOrientation)
            {
                return;
            }

            ParentActivity.RequestedOrientation = ScreenOrientation.Portrait;
            ViewModel.Orientation = CoreOrientation.Portrait;
        }

        public override void OnDestroyView()
        {
            // Undoes the subscription made in OnCreateView.
            ParentActivity.SearchOpen -= ParentActivityOnSearchOpen;
            base.OnDestroyView();
        }
        
        protected override void ViewModelInitialized()
        {
            base.ViewModelInitialized();
            // Repeats the culled check now that EntityInfo may be loaded, since the menu can exist
            // before initialization ends.
            CheckIfCardHasOptionMenuAndRemoveIfNecessary();
        }

        #endregion

        #region methods

        void SetSelectedTab()
        {
            // Without an attached activity only the value is kept in _selectedTab; nothing on
            // screen changes.
            if (ParentActivity == null)
            {
                return;
            }

            // The position comes from _tabMapping: Events gives 0, Chart 1, Details 2. A tab
            // missing from the list gives -1.
            var pos = _tabMapping.IndexOf(SelectedTab);
            ViewPager.SetCurrentItem(pos, false);

            // A button is shown only when ViewModel.Tabs has a key for its tab.
            _tabItemEvents.Visibility = !ViewModel.Tabs.ContainsKey(CardTabs.Events) ? ViewStates.Gone : ViewStates.Visible;
            _tabItemGraph.Visibility = !ViewModel.Tabs.ContainsKey(CardTabs.Chart) ? ViewStates.Gone : ViewStates.Visible;
            _tabItemDetails.Visibility = !ViewModel.Tabs.ContainsKey(CardTabs.Details) ? ViewStates.Gone : ViewStates.Visible;

            SetTabStyle(_tabItemDetails, SelectedTab == CardTabs.Details);
            SetTabStyle(_tabItemGraph, SelectedTab == CardTabs.Chart);
            SetTabStyle(_tabItemEvents, SelectedTab == CardTabs.Events);

            // The chart tab requests landscape and every other tab portrait.
            if (SelectedTab == CardTabs.Chart)
            {
                ParentActivity.RequestedOrientation = ScreenOrientation.Landscape;
            }
            else
            {
                ParentActivity.RequestedOrientation = ScreenOrientation.Portrait;
            }
        }

        void ParentActivityOnSearchOpen(bool isOpen)
        {
            // The tab strip is hidden while search is open and shown again when it closes.
            TabsLayout.Visibility = isOpen ? ViewStates.Gone : ViewStates.Visible;
        }

        #endregion

        #region bindings

        void BindViewModel()
        {
            var set = this.CreateBindingSet<CowCardView, CowCardViewModel>();
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            set.Bind(this).For(v => v.SelectedTab).To(vm => vm.SelectedTab);
            set.Bind(this).For(v => v.Orientation).To(vm => vm.Orientation);
            set.Bind(this).For(v => v.ViewModelInitialize).To(vm => vm.ViewModelInitialize);
            set.Apply();
        }

        #endregion
    }
}
