/*
 * Shows a branch card as a fragment in the main content frame, where bindings from the view model
 * drive three tab buttons, a view pager, the title, the orientation and the application plan.
 * Setting SelectedTab moves the pager, highlights the matching button and requests portrait for
 * details or landscape for chart and members. The lifecycle overrides keep that orientation in
 * step: pausing forces portrait and clears the view model's orientation, and resuming restores
 * landscape for the chart tab. The search item hidden when the card is opened from a presenter is
 * shown again when the view is destroyed.
 */
namespace ObroMex.Droid.Views.Frags.Cards.BranchCard
{
    using System.Linq;
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using ObroMex.Core.Enums;
    using ObroMex.Core.Infra;
    using ObroMex.Core.Models.Settings;
    using ObroMex.Core.Models.System.BizModel;
    using ObroMex.Core.ViewModels;
    using ObroMex.Core.ViewModels.Cards.BranchCard;
    using MvvmCross;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Navigation;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using MvvmCross.Plugin.Messenger;

    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("BranchCardView")]
    public class BranchCardView : BaseEntityCardView<BranchCardViewModel>
    {
        #region private members

        private AppCompatImageButton _tabItemDetails;
        private AppCompatImageButton _tabItemGraph;
        private AppCompatImageButton _tabItemGroupMembers;
        private IMenuItem _searchItem;
        private CardTabs _selectedTab;
        private ApplicationPlan _applicationPlan;

        #endregion


        public override int ResId => Resource.Layout.branch_card_lay;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The buttons are looked up before BindViewModel because applying the SelectedTab
            // binding runs SetSelectedTab, which styles these buttons.
            _tabItemDetails = RootView.FindViewById<AppCompatImageButton>(Resource.Id.itemCowDetails);
            _tabItemGraph = RootView.FindViewById<AppCompatImageButton>(Resource.Id.itemGraph);
            _tabItemGroupMembers = RootView.FindViewById<AppCompatImageButton>(Resource.Id.itemGroupMembers);

            BindViewModel();
            return RootView;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Search is hidden only when the card comes from a presenter, and the item is kept in
            // _searchItem so that OnDestroyView can make it visible again.
            if (ViewModel.FromPresenter)
            {
                _searchItem = menu.FindItem(Resource.Id.action_search);
                _searchItem?.SetVisible(false);
            }
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public CardTabs SelectedTab
        {
            get => _selectedTab;
            set
            {
                _selectedTab = value;
                SetSelectedTab();
            }
        }

        public ApplicationPlan ApplicationPlan
        {
            get => _applicationPlan;
            set
            {
                _applicationPlan = value;
                // Every new plan re-runs the base tab visibility logic.
                SetTabsVisibility(true);
            }
        }

        private void BindViewModel()
        {
            MvxFluentBindingDescriptionSet<BranchCardView, BranchCardViewModel> set = this.CreateBindingSet<BranchCardView, BranchCardViewModel>();
            set.Bind(this).For(v => v.SelectedTab).To(vm => vm.SelectedTab);
            set.Bind(this).For(v => v.Orientation).To(vm => vm.Orientation);
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            set.Bind(this).For(v => v.ApplicationPlan).To(vm => vm.EntityApplicationPlan);
            set.Apply();
        }

        private void SetSelectedTab()
        {
            // The pager position is the tab's place among the view model's Tabs keys. For example,
            // if they enumerate Details, Chart, Members, then Chart gives index 1. Passing false
            // moves the pager without a scroll animation.
            int tabIndex = ViewModel.Tabs.Keys.ToList().IndexOf(SelectedTab);
            ViewPager.SetCurrentItem(tabIndex, false);

            SetTabStyle(_tabItemDetails, SelectedTab == CardTabs.Details);
            SetTabStyle(_tabItemGraph, SelectedTab == CardTabs.Chart);
            SetTabStyle(_tabItemGroupMembers, SelectedTab == CardTabs.Members);
            // Any other tab value leaves the requested orientation as it was.
            switch (SelectedTab)
            {
                case CardTabs.Details:
                    ParentActivity.RequestedOrientation = ScreenOrientation.Portrait;
                    break;
                case CardTabs.Chart:
                case CardTabs.Members:
                    ParentActivity.RequestedOrientation = ScreenOrientation.Landscape;
                    break;
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Forcing portrait here keeps the activity from staying in landscape after the card is
            // left, and the view model's orientation is set to None.
            ParentActivity.RequestedOrientation = ScreenOrientation.Portrait;
            ViewModel.Orientation = CoreOrientation.None;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Only the chart tab gets landscape back here. The members tab keeps the portrait
            // orientation that OnPause set.
            if (SelectedTab == CardTabs.Chart &&
                ParentActivity.RequestedOrientation != ScreenOrientation.Landscape)
            {
                ParentActivity.RequestedOrientation = ScreenOrientation.Landscape;
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (_searchItem != null)
            {
                _searchItem.SetVisible(true);
            }
        }
    }
}
