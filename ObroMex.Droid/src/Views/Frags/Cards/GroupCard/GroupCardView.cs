/*
 * Hosts a group card as a fragment with Details, Chart and Members tabs shown in a view pager. The
 * view model's SelectedTab is bound to this view. Each change turns the pager to the page whose
 * fragment holds that tab's view model, restyles the three tab buttons and locks the screen
 * orientation. Pausing puts the activity and the view model back in portrait unless the chart view
 * model ignores orientation, and resuming locks landscape again for the Chart tab.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Cards;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Core.ViewModels.Cards.GroupCard;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System.Linq;

namespace ObroMex.Droid.Views.Frags.Cards.GroupCard
{
    /// <summary>
    /// Shown in MainViewModel's content frame and added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("GroupCardView")]
    public class GroupCardView : BaseEntityCardView<GroupCardViewModel>
    {
        private AppCompatImageButton _tabItemDetails;
        private AppCompatImageButton _tabItemGraph;
        private AppCompatImageButton _tabItemGroupMembers;
        private CardTabs _selectedTab;
        private ApplicationPlan _applicationPlan;
        public override int ResId => Resource.Layout.fragment_groupcard;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call builds RootView, which the button lookups below need.
            base.OnCreateView(inflater, container, savedInstanceState);
            _tabItemDetails = RootView.FindViewById<AppCompatImageButton>(Resource.Id.tab_item_details);
            _tabItemGraph = RootView.FindViewById<AppCompatImageButton>(Resource.Id.tab_item_graph);
            _tabItemGroupMembers = RootView.FindViewById<AppCompatImageButton>(Resource.Id.tab_item_gomembers);
            // Binding comes last because applying it sets SelectedTab, whose handler styles the
            // tab buttons found above.
            BindViewModel();
            return RootView;
        }
        /// <summary>
        /// Every set, including the first value from the binding, runs SetSelectedTab again.
        /// </summary>
        public CardTabs SelectedTab { get { return _selectedTab; } set { _selectedTab = value; SetSelectedTab(); } }
        /// <summary>
        /// Plain storage for the bound plan; setting it triggers no layout change.
        /// </summary>
        public ApplicationPlan ApplicationPlan { get { return _applicationPlan; } set { _applicationPlan = value; } }
        private void BindViewModel()
        {
            var set = this.CreateBindingSet<GroupCardView, GroupCardViewModel>();
            set.Bind(this).For(v => v.SelectedTab).To(vm => vm.SelectedTab);
            set.Bind(this).For(v => v.Orientation).To(vm => vm.Orientation);
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            set.Bind(this).For(v => v.ApplicationPlan).To(vm => vm.EntityApplicationPlan);
            set.Apply();
        }

        private void SetSelectedTab()
        {
            // The pager page is the one showing the selected tab's view model (the pages stay when the
            // view model drops the Chart tab for a plan without graphs); a tab missing from Tabs gives -1.
            ((BaseEntityCardViewModel<GroupInfoModel>)ViewModel).Tabs.TryGetValue(SelectedTab, out var tabVm);
            // For example, with pages for the Details, Chart and Members view models and Members
            // selected, only index 2 passes the filter, so 2 is returned.
            var selectedIndex = Enumerable.Range(0, ViewPagerAdapter.Count).Where(i => tabVm != null && ((MvvmCross.Droid.Support.V4.MvxFragment)ViewPagerAdapter.GetItem(i)).ViewModel == tabVm).DefaultIfEmpty(-1).First();

            // Passing false switches pages without the smooth-scroll animation.
            ViewPager.SetCurrentItem(selectedIndex, false);

            // Exactly one button gets the selected style when SelectedTab is one of the three
            // tabs.
            SetTabStyle(_tabItemDetails, SelectedTab == CardTabs.Details);
            SetTabStyle(_tabItemGraph, SelectedTab == CardTabs.Chart);
            SetTabStyle(_tabItemGroupMembers, SelectedTab == CardTabs.Members);

            // Details locks portrait, and Chart and Members lock landscape; other tab values
            // leave the current orientation as it is.
            switch (SelectedTab)
            {
                case CardTabs.Details:
                    ParentActivity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
                    break;
                case CardTabs.Chart:
                case CardTabs.Members:
                    ParentActivity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
                    break;
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // A chart view model set to ignore orientation leaves the activity's orientation
            // untouched on pause.
            if (((BaseChartViewModel)ViewModel.GroupChartVm).IgnoreOrientation)
            {
                return;
            }
            // The activity lock and the view model's Orientation are both reset, so the bound
            // orientation matches the lock.
            ParentActivity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            ((BaseEntityCardViewModel<GroupInfoModel>)ViewModel).Orientation = CoreOrientation.Portrait;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Only Chart is locked back to landscape on resume, undoing the portrait set in
            // OnPause; Members waits for the next tab selection.
            if (SelectedTab == CardTabs.Chart && ParentActivity.RequestedOrientation != Android.Content.PM.ScreenOrientation.Landscape)
            {
                // Set only when the lock differs, so a resume that is already in landscape does
                // not request it again.
                ParentActivity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
            }
        }
    }
}
