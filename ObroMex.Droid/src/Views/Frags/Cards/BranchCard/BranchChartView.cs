/*
 * Hosts a branch's charts in a pager that the user cannot swipe, so only the view model changes
 * which chart is shown. When GraphTypesItems is bound, a chart fragment is built for each type
 * through ViewFactory and placed in a new adapter. SelectedGraph then moves the pager to that
 * chart's index and shows or hides the setup icons. Portrait and landscape legends both live in
 * the layout. ChangeOrientation shows the matching legend and passes the orientation to the view
 * model, both at creation and on configuration changes.
 */
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Orientation = Android.Content.Res.Orientation;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.Resources;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Cards.BranchCard;
using ObroMex.Droid.Adapters;
using ObroMex.Droid.CustomControls.Pager;
using ObroMex.Droid.Helpers;
using ObroMex.Droid.Views.Frags.Charts;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;
using System.Collections.Generic;

namespace ObroMex.Droid.Views.Frags.Cards.BranchCard
{
    public class BranchChartView : BaseFragmentView<BranchChartViewModel>
    {
        private ViewPagerAdapter _adapter;
        private NonSwipeableViewPager _viewPager;
        private ImageView _setupImgLandscape;
        private ImageView _setupImgPortrait;
        private ViewGroup _legendLandscapeLayout;
        private ViewGroup _legendPortraitLayout;
        private ChartTypeItem _selectedGraph;
        private List<ChartTypeItem> _graphTypesItems;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated without a parent, and the root is returned directly as the fragment's view.
            View root = this.BindingInflate(Resource.Layout.fragment_chart, null);

            _viewPager = root.FindViewById<NonSwipeableViewPager>(Resource.Id.chartViewPager);
            // Paging is disabled so the user cannot swipe; pages change only through
            // SelectedGraph.
            _viewPager.PagingEnabled = false;

            _setupImgPortrait = root.FindViewById<ImageView>(Resource.Id.setupImgPortrait);
            _setupImgLandscape = root.FindViewById<ImageView>(Resource.Id.setupImgLandscape);

            _legendLandscapeLayout = root.FindViewById<ViewGroup>(Resource.Id.legendLandscapeLayout);
            _legendPortraitLayout = root.FindViewById<ViewGroup>(Resource.Id.legendPortraitLayout);
            //solved problem with shape drawble in colorized color, call invalidate - this avoid cache then
            _legendPortraitLayout.Invalidate();

            // Bound after every field is found because both bound setters use _viewPager, and the
            // SelectedGraph setter does so without a null check.
            BindViewModel();

            //for right colors after rotation
            ChangeOrientation(ParentActivity.Resources.Configuration.Orientation);

            return root;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<BranchChartView, BranchChartViewModel>();
            set.Bind(this).For(v => v.SelectedGraph).To(vm => vm.SelectedGraph);
            set.Bind(this).For(v => v.GraphTypesItems).To(vm => vm.GraphTypesItems);
            set.Apply();
        }

        public ChartTypeItem SelectedGraph
        {
            get { return _selectedGraph; }
            set
            {
                _selectedGraph = value;
                if (_selectedGraph != null)
                {
                    // Index is used directly as the pager position, so it must match the chart's
                    // position in the adapter.
                    _viewPager.SetCurrentItem(_selectedGraph.Index, true);

                    // Invisible rather than Gone keeps the icons' space in the layout, so the
                    // legend does not shift between charts.
                    var setupImgState = _selectedGraph.IsSetupBtnHidden ? ViewStates.Invisible : ViewStates.Visible;
                    _setupImgLandscape.Visibility = setupImgState;
                    _setupImgPortrait.Visibility = setupImgState;
                }
            }
        }

        public List<ChartTypeItem> GraphTypesItems
        {
            get { return _graphTypesItems; }
            set
            {
                _graphTypesItems = value;

                var items = new List<BaseChartView>();

                if (_viewPager != null)//after binding - load adapter
                {
                    foreach (var chartTypeItem in _graphTypesItems)
                    {
                        var chart = ViewFactory.CreateGraphView<BranchChartViewModel>(chartTypeItem.GraphType, ViewModel);
                        if (chart != null)
                            items.Add(chart);
                    }

                    // ChildFragmentManager is used because the chart pages are fragments nested
                    // inside this one.
                    _adapter = new ViewPagerAdapter(ChildFragmentManager, new List<MvxFragment>(items));
                    _viewPager.PagingEnabled = false;
                    // Keeping every page offscreen means no chart fragment is torn down when
                    // switching; with 4 charts the limit is 4.
                    _viewPager.OffscreenPageLimit = Math.Max(_adapter.Count, 0);
                    _viewPager.Adapter = _adapter;
                }
            }
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            ChangeOrientation(newConfig.Orientation);
        }

        private void ChangeOrientation(Orientation orientation)
        {
            switch (orientation)
            {
                // Other orientation values match neither case, so nothing changes for them.
                case Orientation.Portrait:
                    _legendLandscapeLayout.Visibility = ViewStates.Gone;
                    _legendPortraitLayout.Visibility = ViewStates.Visible;
                    ViewModel.Orientation = CoreOrientation.Portrait;
                    break;
                case Orientation.Landscape:
                    _legendLandscapeLayout.Visibility = ViewStates.Visible;
                    _legendPortraitLayout.Visibility = ViewStates.Gone;
                    ViewModel.Orientation = CoreOrientation.Landscape;
                    break;
            }
        }

        public override void OnDestroy()
        {
            // The adapter exists only once GraphTypesItems has been set with a view present, hence
            // the null-conditional call.
            _adapter?.ClearItems();
            base.OnDestroy();
        }
    }
}
