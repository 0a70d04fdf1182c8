/*
 * Runs the app's main portrait screen, which has a toolbar, a left sidebar drawer and a toolbar
 * search view that suggests entities fetched from the data service. Fragment back-stack changes
 * switch the toolbar between the drawer indicator and a back arrow, lock or unlock the drawer, and
 * navigate to the dashboard when no live fragment is left. Expanding the search item fetches the
 * searchable entities, each query change filters them into a MatrixCursor for the suggestion
 * adapter, and picking a suggestion runs the view model's selection command and collapses the
 * search. Shared progress and network-error dialogs are created on create and resume and torn down
 * on pause and destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.ViewModels;
using ObroMex.Droid.Adapters;
using ObroMex.Droid.CustomControls.Dialogs;
using ObroMex.Droid.CustomControls.ListViewCustom;
using ObroMex.Droid.Listener;
using ObroMex.Droid.Utiles;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using Object = Java.Lang.Object;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using SearchView = Android.Support.V7.Widget.SearchView;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace ObroMex.Droid.Views
{
    /// <summary>
    /// Orientation and screen-size changes are handled in OnConfigurationChanged instead of
    /// recreating the activity; with SingleTop, relaunching an instance already on top goes to
    /// OnNewIntent.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop, NoHistory = false)]
    public class MainView : MvxAppCompatActivity<MainViewModel>, FragmentManager.IOnBackStackChangedListener
    {
        private DrawerLayout _drawerLayout;
        private MvxActionBarDrawerToggle _drawerToggle;
        /// <summary>
        /// Drawer content view, passed to every open, close and open-state check on the drawer
        /// layout.
        /// </summary>
        private MvxListViewWithHeader _leftList;
        /// <summary>
        /// Action bar background used while search is open; the toolbar color drawable below is put
        /// back on close.
        /// </summary>
        private ColorDrawable _searchColorDrawable;
        private IMenuItem _searchMenuItem;
        private SearchView _searchView;
        private Toolbar _toolbar;
        private ColorDrawable _toolBarColorDrawable;
        /// <summary>
        /// Toolbar inset as read in OnCreate, so closing search can restore it after opening sets
        /// it to 0.
        /// </summary>
        private int _toolBarContentInsetStartWithNavigation;
        private ToolBarSearchAdapter _toolBarSearchAdapter;
        /// <summary>
        /// Set at the start of PrepareSearchView, before its await, so a close during the fetch can
        /// be detected afterwards.
        /// </summary>
        public bool IsSearchOpen;
        /// <summary>
        /// Entities that suggestions are filtered from; filled by the search-open fetch and cleared
        /// on close.
        /// </summary>
        private List<Core.Models.Search.SearchEntity> _searchItems;

        /// <summary>
        /// Does nothing before OnCreate has found the drawer layout, and only closes a drawer that
        /// is open.
        /// </summary>
        public void CloseSideBarMenu()
        {
            if (_drawerLayout == null)
                return;
            if (_drawerLayout.IsDrawerOpen(_leftList))
                _drawerLayout.CloseDrawer(_leftList);
        }

        /// <summary>
        /// Does nothing before OnCreate has found the drawer layout, and only opens a drawer that
        /// is closed.
        /// </summary>
        public void OpenSideBarMenu()
        {
            if (_drawerLayout == null)
                return;
            if (!_drawerLayout.IsDrawerOpen(_leftList))
                _drawerLayout.OpenDrawer(_leftList);
        }

        /// <summary>
        /// Flips the drawer between open and closed; does nothing if the layout is not yet found.
        /// </summary>
        public void ToggleSideBarMenu()
        {
            if (_drawerLayout == null)
                return;
            if (_drawerLayout.IsDrawerOpen(_leftList))
                _drawerLayout.CloseDrawer(_leftList);
            else
                _drawerLayout.OpenDrawer(_leftList);
        }


        /// <summary>
        /// Called on every push or pop of the fragment back stack.
        /// </summary>
        public void OnBackStackChanged()
        {
            // Refreshes the arrow and lock state first, so both are correct even if navigation
            // follows.
            SyncActionBarArrowState();
            if (NeedNavigation()) AppServices.GetIocDependcy<Core.Interfaces.INavigationService>().NavigateToView<DashboardViewModel>();
        }

        /// <summary>
        /// Raised with each intent delivered to OnNewIntent, before the push payload is handled.
        /// </summary>
        public event Action<Intent> TagRead;

        /// <summary>
        /// A null fragment list gives false and an empty list gives true; a non-empty list gives
        /// true only when every entry is null, e.g. after the last fragment was popped and left a
        /// null slot.
        /// </summary>
        private bool NeedNavigation()
        {
            if (SupportFragmentManager.Fragments == null)
                return false;
            if (SupportFragmentManager.Fragments.Count != 0)
                return SupportFragmentManager.Fragments.All(f => f == null);

            return true;
        }

        /// <summary>
        /// Raised at the end of PrepareSearchView with the new state; on open, only after the fetch
        /// finishes and only if search is still open.
        /// </summary>
        public event Action<bool> SearchOpen;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Created first so that a search close before any fetch can still clear it.
            _searchItems = new List<Core.Models.Search.SearchEntity>();
            CustomProgressDialog.Instance.CreateDialog(this);
            NetworkErrorDialog.Instance.CreateDialog(this);
            base.OnCreate(savedInstanceState);
            // An empty VM policy enables no VM checks and replaces any policy set earlier.
            StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());

            AppThemeUtil.SetStatusBarColor(this, "#59595C");
            SetContentView(Resource.Layout.menu_view);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolBar);
            SetSupportActionBar(_toolbar);
            // Removed again in OnDestroy, so the fragment manager stops holding this activity.
            SupportFragmentManager.AddOnBackStackChangedListener(this);

            _drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawerLayout);
            _drawerToggle = new MvxActionBarDrawerToggle(this, _drawerLayout, 0, 0);
            _drawerLayout.AddDrawerListener(_drawerToggle);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            _drawerToggle.SyncState();

            _leftList = FindViewById<MvxListViewWithHeader>(Resource.Id.left_sidebar_menu);
            _searchColorDrawable = new ColorDrawable(new Color(ContextCompat.GetColor(this, Resource.Color.search_color)));
            _toolBarColorDrawable = new ColorDrawable(new Color(ContextCompat.GetColor(this, Resource.Color.red)));
            // Must be read before any search open sets the inset to 0.
            _toolBarContentInsetStartWithNavigation = _toolbar.ContentInsetStartWithNavigation;

        }

        protected override void OnResume()
        {
            base.OnResume();

            // Recreated on each resume because OnPause destroys both dialogs.
            CustomProgressDialog.Instance.CreateDialog(this);
            NetworkErrorDialog.Instance.CreateDialog(this);
        }

        protected override void OnStart()
        {
            // Starts listening and clears the background flag before base.OnStart; OnStop undoes
            // both in the same order.
            IApplicationContextService applicationContextService = Mvx.IoCProvider.Resolve<IApplicationContextService>();
            applicationContextService.StartListening();
            applicationContextService.IsOnBackground = false;
            base.OnStart();
        }

        protected override void OnStop()
        {
            IApplicationContextService applicationContextService = Mvx.IoCProvider.Resolve<IApplicationContextService>();
            applicationContextService.StopListening();
            applicationContextService.IsOnBackground = true;
            base.OnStop();
        }

        protected override void OnPause()
        {
            CustomProgressDialog.Instance.DestroyView();
            NetworkErrorDialog.Instance.DestroyView();
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            // Detaches the expand listener and the query handler so neither keeps a reference to
            // this activity.
            _searchMenuItem?.SetOnActionExpandListener(null);
            if (_searchView != null)
                _searchView.QueryTextChange -= _searchView_QueryTextChange;
            SupportFragmentManager.RemoveOnBackStackChangedListener(this);
            CustomProgressDialog.Instance.DestroyView();
            NetworkErrorDialog.Instance.DestroyView();
            base.OnDestroy();
        }

        public override void OnTrimMemory([GeneratedEnum] TrimMemory level)
        {
            // Forces an optimized full collection for every trim level before the base handling.
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized);
            base.OnTrimMemory(level);
        }

        /// <summary>
        /// An intent whose component short class name contains "LoginView" gets ClearTop and
        /// NewTask, so activities above an existing login instance are closed; intents with no
        /// component pass through unchanged.
        /// </summary>
        public override void StartActivity(Intent intent)
        {
            if (intent.Component != null)
                if (intent.Component.ShortClassName.Contains(nameof(LoginView)))
                {
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.NewTask);
                }

            base.StartActivity(intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            // Order matters: listeners run first, then the push model is stored so that the
            // command below reads the new payload. The command runs even without a push extra, and
            // in that case the repository is not updated.
            TagRead?.Invoke(intent);
            SetPushModel(intent);
            ViewModel.NavigateFromPushCommand.Execute(null);
            base.OnNewIntent(intent);
        }

        private void SetPushModel(Intent intent)
        {
            // The extra holds JSON; a null or empty string skips deserialization.
            var pushModelStr = intent.GetStringExtra("PushNotificationModel");

            if (!string.IsNullOrEmpty(pushModelStr))
            {
                PushNotificationModel pushModel = JsonHelper.DeSerializerResponse<PushNotificationModel>(pushModelStr);
                Mvx.IoCProvider.Resolve<IAppRepository>().CurrentPushModel = pushModel;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // While the drawer indicator shows, the toggle opens or closes the drawer.
                // Otherwise the top back-stack entry is popped at once, and Home is consumed in
                // both cases.
                case Android.Resource.Id.Home:
                    if (_drawerToggle.DrawerIndicatorEnabled && _drawerToggle.OnOptionsItemSelected(item))
                        return true;
                    if (SupportFragmentManager.BackStackEntryCount > 0)
                    {
                        SupportFragmentManager.PopBackStackImmediate();
                        return true;
                    }
                    return true;

                // Consumed with no action because the search action view handles its own
                // expansion.
                case Resource.Id.additional_search_item:
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Async void, called by the expand/collapse listener. If search is closed while
        /// GetSearchEntities is awaited, the method returns without restyling and without raising
        /// SearchOpen. A result without data keeps the previous list, which is empty after a close.
        /// </summary>
        private async void PrepareSearchView(bool isSearchOpen)
        {
            IsSearchOpen = isSearchOpen;
            if (IsSearchOpen)
            {
                Mvx.IoCProvider.Resolve<IAnalyticService>().TrackEvent("search", "");
                WebResult<CollectionResult<Core.Models.Search.SearchEntity>> webResult = await Mvx.IoCProvider.Resolve<IDataService>().GetSearchEntities();
                if (!IsSearchOpen)
                    return;
                if (webResult.HasData)
                    _searchItems = webResult.Data.Result;

                _toolbar.ContentInsetStartWithNavigation = 0;
                SupportActionBar.SetBackgroundDrawable(_searchColorDrawable);
            }
            else
            {
                // The adapter already exists here, because IniToolBarSearchView creates it before
                // it attaches the listener that calls this method.
                _searchItems.Clear();
                _toolBarSearchAdapter.ClearItemSource();
                _toolbar.ContentInsetStartWithNavigation = _toolBarContentInsetStartWithNavigation;
                SupportActionBar.SetBackgroundDrawable(_toolBarColorDrawable);
            }

            SearchOpen?.Invoke(IsSearchOpen);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Records whether the left-gravity drawer is open under the key "DrawerState".
            if (_drawerLayout.IsDrawerOpen((int)GravityFlags.Left))
                outState.PutString("DrawerState", "Opened");
            else
                outState.PutString("DrawerState", "Closed");

            base.OnSaveInstanceState(outState);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            // Syncs again after the state is restored, so the indicator matches the drawer.
            _drawerToggle.SyncState();
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            _drawerToggle.OnConfigurationChanged(newConfig);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The search view can only be set up once the menu is inflated; returning true shows
            // the menu.
            MenuInflater.Inflate(Resource.Menu.toolbar_menu, menu);
            IniToolBarSearchView(menu);
            return true;
        }

        private void IniToolBarSearchView(IMenu menu)
        {
            IMenuItem menuItem = menu.FindItem(Resource.Id.additional_search_item);
            _searchView = (SearchView)menuItem.ActionView;
            _searchView.QueryHint = ViewModel.TextSource["CowNumber"];
            // Expects at least three AppCompatImageView children and tints the third one returned
            // black.
            List<AppCompatImageView> imageViewByType = _searchView.FindAllChildernByType<AppCompatImageView>().ToList();
            (imageViewByType[2]).SetColorFilter(Color.Black);
            // Turns -50 dp into pixels, e.g. -100 px at density 2.0, and shifts the search view
            // left by that amount.
            int leftPadding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, -50,
                Resources.DisplayMetrics);

            // Top offset is -4 dp on API 20 (KitkatWatch) and above and 4 dp below it.
            int topPadding = Build.VERSION.SdkInt >= BuildVersionCodes.KitkatWatch ? -4 : 4;
            int dpSearchTop = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, topPadding, Resources.DisplayMetrics);
            _searchView.SetPadding(leftPadding, 0, 0, dpSearchTop);

            var searchTextView = _searchView.FindViewById<AutoCompleteTextView>(Resource.Id.search_src_text);
            if (searchTextView != null)
            {
                searchTextView.Threshold = 1; //number of char to trigger the event
                // The left padding is 50 dp converted to pixels, while the top padding below (-6
                // or 8) is passed as raw pixels.
                int dpPaddingLeft = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 50,
                Resources.DisplayMetrics);
                searchTextView.SetTextColor(new Color(ContextCompat.GetColor(this, Resource.Color.Eureka_Red)));
                int dpPaddingTop = Build.VERSION.SdkInt >= BuildVersionCodes.KitkatWatch ? -6 : 8;
                searchTextView.SetPadding(dpPaddingLeft, dpPaddingTop, 0, 0);
            }


            // Cached so that suggestion picks and CloseSearchBar can collapse the search.
            _searchMenuItem = menu.FindItem(Resource.Id.additional_search_item);
            _searchMenuItem.SetOnActionExpandListener(new SearchMenuActionListener(_searchMenuItem, PrepareSearchView));
            // The adapter starts with an empty entity list and no cursor; query changes supply
            // both.
            _toolBarSearchAdapter = new ToolBarSearchAdapter(this, Resource.Layout.toolbar_search_entity_item, null,
                new List<Core.Models.Search.SearchEntity>(), new[] { "" }, new int[0], 2);
            // Replaces the hint set above, using the branch-specific key when the finishing
            // package is present.
            _searchView.QueryHint = TextSourceValueConverter.Instance.GetTranslation(AppServices.GetIocDependcy<IBizModelRepository>().HasFinishingPackage ? "General_SearchHint_WithBranch" : "Genaral_SearchHint");
            _searchView.SuggestionsAdapter = _toolBarSearchAdapter;
            _searchView.SetOnSuggestionListener(new SearchSuggestionListener(OnSearchItemSelected));
            _searchView.QueryTextChange += _searchView_QueryTextChange;
        }

        /// <summary>
        /// Builds one cursor row per matching entity, holding its index and its EntityId; e.g.
        /// three matches give rows (0, id0), (1, id1), (2, id2). Third-party or regular matching is
        /// chosen on each call from the repository flag. The adapter gets the term and the entities
        /// before the new cursor, so rows resolve against the current items.
        /// </summary>
        private void _searchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            Object[] obj = { 0, "default" };
            var matrixCursor = new MatrixCursor(new[] { "_id", "" });
            IBizModelRepository bizModelRepository = Mvx.IoCProvider.Resolve<IBizModelRepository>();
            List<Core.Models.Search.SearchEntity> relevantEntities = null;
            if (bizModelRepository.IsThirdPartySearchSupported)
            {
                relevantEntities = SearchHelper.GetRelevantEntitiesForThirdParty(_searchItems, e.NewText);
            }
            else
            {
                relevantEntities = SearchHelper.GetRelevantEntities(_searchItems, e.NewText);

            }
            for (var i = 0; i < relevantEntities.Count; i++)
            {
                obj[0] = i;
                obj[1] = relevantEntities[i].EntityId;
                matrixCursor.AddRow(obj);
            }

            _toolBarSearchAdapter.SetSearchTerm(e.NewText);
            _toolBarSearchAdapter.SetCurrentItems(relevantEntities);
            _toolBarSearchAdapter.ChangeCursor(matrixCursor);
        }

        private void OnSearchItemSelected(int position)
        {
            // The position indexes into the items given to SetCurrentItems by the last query
            // change.
            Core.Models.Search.SearchEntity entity = _toolBarSearchAdapter.GetItemFromPosition(position);
            ViewModel.SelectedEntityCommand.Execute(entity);
            // Collapsing fires the listener, which calls PrepareSearchView(false) and clears the
            // search state.
            _searchMenuItem.CollapseActionView();

        }

        public void SetDrawerLockMode(int lockMode)
        {
            _drawerLayout.SetDrawerLockMode(lockMode);
        }
        /// <summary>
        /// An empty back stack shows the drawer indicator and unlocks the drawer; one pushed
        /// fragment (count 1) shows the back icon and locks the drawer closed.
        /// </summary>
        private void SyncActionBarArrowState()
        {
            int count = SupportFragmentManager.BackStackEntryCount;
            _drawerToggle.DrawerIndicatorEnabled = count == 0;
            if (_drawerToggle.DrawerIndicatorEnabled)
                SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
            else
            {
                _toolbar.SetNavigationIcon(Resource.Drawable.bar_icon_back);
                SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
            }
        }

        /// <summary>
        /// The collapse goes through the expand listener, which resets the search UI.
        /// </summary>
        public void CloseSearchBar()
        {
            if (IsSearchOpen)
                _searchMenuItem.CollapseActionView();
        }

        public void SetContextTitle(string title)
        {
            ViewModel.Title = title;
        }

        /// <summary>
        /// Locks the drawer closed while the bar is hidden and unlocks it when the bar is shown
        /// again.
        /// </summary>
        public void HideActionBar(bool hide = true)
        {
            if (hide)
            {
                SupportActionBar.Hide();
                SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
            }
            else
            {
                SupportActionBar.Show();
                SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
            }
        }

        /// <summary>
        /// Shows or hides the bar but leaves the drawer lock mode as it is.
        /// </summary>
        public void HideActionBarWithoutLock(bool toHide = true)
        {
            if (toHide)
            {
                SupportActionBar.Hide();
            }
            else
            {
                SupportActionBar.Show();
            }
        }

        /// <summary>
        /// Java-backed listener that Android can call. It forwards expand as true and collapse as
        /// false only for the item it was built with, and always returns true so the action
        /// proceeds.
        /// </summary>
        private class SearchMenuActionListener : Object, IMenuItemOnActionExpandListener
        {
            private readonly Action<bool> _menuAction;
            private readonly IMenuItem _searchMenu;

            public SearchMenuActionListener(IMenuItem searchMenu, Action<bool> menuAction)
            {
                _searchMenu = searchMenu;
                _menuAction = menuAction;
            }

            public bool OnMenuItemActionCollapse(IMenuItem item)
            {
                if (item == _searchMenu)
                    _menuAction(false);
                return true;
            }

            public bool OnMenuItemActionExpand(IMenuItem item)
            {
                if (item == _searchMenu)
                    _menuAction(true);
                return true;
            }
        }
    }
}
