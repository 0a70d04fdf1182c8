/*
 * Shows the expected calving report as graph and report pages in the pager that BaseTabbedReport
 * sets up, and puts a share action in the options menu. After the base class creates the layout
 * and pager, OnCreateView finds the two tab buttons and binds Title and SelectedTab to the view
 * model. Each change to SelectedTab moves the pager to that tab's position and hides the button of
 * any tab the view model does not provide. It then restyles both buttons.
 */
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using ObroMex.Core.Converters;
using ObroMex.Core.Enums;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.ExpectedCalving;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;
using System.Linq;

namespace ObroMex.Droid.Views.Frags.Reports.ExpectedCalving
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("ExpectedCalvingView")]
    public class ExpectedCalvingView : BaseTabbedReport<ExpectedCalvingViewModel>
    {
        #region Fields

        private AppCompatImageButton _tabItemGraph;
        private AppCompatImageButton _tabItemReport;

        /// <summary>
        /// Set through SelectedTab, which the binding fills from the view model.
        /// </summary>
        private ExpectedCalvingTabs _selectedTab;

        #endregion

        #region Public properties

        public ExpectedCalvingTabs SelectedTab
        {
            get => _selectedTab;
            set
            {
                _selectedTab = value;
                // Runs on every assignment, so the pager and buttons follow the view model.
                SetSelectedTab();
            }
        }

        #endregion

        #region Overriden properties

        protected override int ResId => Resource.Layout.ExpectedCalvingMain;

        #endregion

        #region Menu

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Hides the calendar-mode item if an earlier menu added it; the null check skips the
            // call when that item is absent.
            menu.FindItem(Resource.Id.action_reports_calendar_mode)?.SetVisible(false);

            inflater.Inflate(Resource.Menu.menu_share, menu);
            IMenuItem shareMenu = menu.FindItem(Resource.Id.share_menu);
            // The share icon is tinted white and its title comes from the translation resources.
            shareMenu?.Icon.SetColorFilterCompat(Android.Graphics.Color.White, Android.Graphics.PorterDuff.Mode.SrcIn);
            shareMenu?.SetTitle(TextSourceValueConverter.Instance.GetTranslation("SharingFile_ShareMenuItem"));

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.share_menu)
            {
                // Share is handled here, but the item is still passed on to base.
                ViewModel.ShareCommandExecute();
            }

            return base.OnOptionsItemSelected(item);
        }

        #endregion

        #region Overriden methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Must run first, because it sets RootView and ViewPager, which the lookups below and
            // SetSelectedTab use.
            base.OnCreateView(inflater, container, savedInstanceState);

            _tabItemGraph = RootView.FindViewById<AppCompatImageButton>(Resource.Id.tab_graph);
            _tabItemReport = RootView.FindViewById<AppCompatImageButton>(Resource.Id.tab_report);

            // Binding comes after the buttons are found, because applying it can set SelectedTab
            // and restyle them at once.
            BindViewModel();

            return RootView;
        }

        #endregion

        #region Binding

        private void BindViewModel()
        {
            var bindingSet = this.CreateBindingSet<ExpectedCalvingView, ExpectedCalvingViewModel>();
            bindingSet.Bind(this).For(v => v.Title).To(vm => vm.Title);
            bindingSet.Bind(this).For(v => v.SelectedTab).To(vm => vm.SelectedTab);
            bindingSet.Apply();
        }

        #endregion

        #region Private methods

        private void SetSelectedTab()
        {
            // Skips the whole update while ParentActivity is null.
            if(ParentActivity== null)
            {
                return;
            }

            // The pager position is the index of the selected tab in the order of the view model's
            // Tabs keys; with keys Graph then Report, selecting Report gives 1. A tab that is not
            // a key gives -1.
            int selectedTabPosition = ViewModel.Tabs.Keys.ToList().IndexOf(SelectedTab);

            ViewPager.SetCurrentItem(selectedTabPosition, false);

            // A button is visible only when its tab is a key in Tabs.
            _tabItemGraph.Visibility = !ViewModel.Tabs.ContainsKey(ExpectedCalvingTabs.Graph) ? ViewStates.Gone : ViewStates.Visible;
            _tabItemReport.Visibility = !ViewModel.Tabs.ContainsKey(ExpectedCalvingTabs.Report) ? ViewStates.Gone : ViewStates.Visible;

            // When SelectedTab is Graph or Report, exactly one button gets the selected style.
            SetTabStyle(_tabItemGraph, SelectedTab == ExpectedCalvingTabs.Graph);
            SetTabStyle(_tabItemReport, SelectedTab == ExpectedCalvingTabs.Report);
        }

        #endregion
    }
}
