/*
 * Shows a group's charts as pages of a view pager that the user cannot swipe, with one page per
 * chart type the view model supplies. Setting the chart type list rebuilds the pages and the
 * adapter. Setting the selected chart moves the pager to that chart's index and shows or hides the
 * setup icons. Orientation is applied at creation and on each configuration change: it toggles the
 * portrait and landscape legends and is passed back to the view model.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.ViewModels.Cards.GroupCard;
using ObroMex.Droid.Adapters;
using ObroMex.Droid.CustomControls.Pager;
using ObroMex.Droid.Helpers;
using ObroMex.Droid.Views.Frags.Charts;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Droid.Support.V4;

namespace ObroMex.Droid.Views.Frags.Cards.GroupCard
{
    public class GroupChartView : BaseFragmentView<GroupChartViewModel>
    {
        #region Members

        private ViewPagerAdapter _adapter;
        private NonSwipeableViewPager _viewPager;

        private ImageView _setupImgLandscape;
        private ImageView _setupImgPortrait;

        private ViewGroup _legendLandscapeLayout;
        private ViewGroup _legendPortraitLayout;

        private ChartTypeItem _selectedGraph;
        private List<ChartTypeItem> _graphTypesItems;

        #endregion

        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The views must be looked up before BindViewModel runs, because the bound setters
            // write to the pager and icons as soon as the binding applies.
            View view = this.BindingInflate(Resource.Layout.chart_view, null);

            _viewPager = view.FindViewById<NonSwipeableViewPager>(Resource.Id.viewPager);
            _viewPager.PagingEnabled = false;
            _setupImgPortrait = view.FindViewById<ImageView>(Resource.Id.chartSetupImgPortrait);
            _setupImgLandscape = view.FindViewById<ImageView>(Resource.Id.chartSetupImgLandscape);
            _legendLandscapeLayout = view.FindViewById<ViewGroup>(Resource.Id.legend_landscape_scroll);
            _legendPortraitLayout = view.FindViewById<ViewGroup>(Resource.Id.legend_portrait_scroll);

            _legendPortraitLayout.Invalidate();

            BindViewModel();
            // The current orientation is applied once here, since OnConfigurationChanged only
            // reports later changes.
            ChangeOrientation(ParentActivity.Resources.Configuration.Orientation);

            return view;
        }
        #endregion

        #region Binding

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<GroupChartView, GroupChartViewModel>();
            set.Bind(this).For(v => v.SelectedGraph).To(vm => vm.SelectedGraph);
            set.Bind(this).For(v => v.GraphTypesItems).To(vm => vm.GraphTypesItems);

            set.Apply();
        }
        #endregion

        #region Prop

        /// <summary>
        /// Bound to the view model's selected chart; a null value is stored but leaves the page and
        /// the icon visibility as they were.
        /// </summary>
        public ChartTypeItem SelectedGraph
        {
            get => _selectedGraph;
            set
            {
                _selectedGraph = value;

                if (_selectedGraph != null)
                {
                    // Index is used as the pager position, so it must match the order of the pages
                    // built in GraphTypesItems; true animates the move.
                    _viewPager.SetCurrentItem(_selectedGraph.Index, true);

                    // Invisible rather than Gone keeps the icon's space, so hiding it does not
                    // shift the layout.
                    var visiblity = _selectedGraph.IsSetupBtnHidden ? ViewStates.Invisible : ViewStates.Visible;

                    _setupImgLandscape.Visibility = visiblity;
                    _setupImgPortrait.Visibility = visiblity;
                }
            }
        }

        public List<ChartTypeItem> GraphTypesItems
        {
            get => _graphTypesItems;
            set
            {
                _graphTypesItems = value;

                var graphsList = new List<BaseChartView>();

                if (_viewPager != null)
                {
                    // Each item becomes a chart fragment from ViewFactory. An item for which the
                    // factory returns null gets no page, so each later page sits one position
                    // earlier than its item's place in the list.
                    foreach (var groupCardModel in _graphTypesItems)
                    {
                        var graphType = groupCardModel.GraphType;
                        var graphView = ViewFactory.CreateGraphView(graphType, ViewModel);
                        if (graphView != null)
                        {
                            graphsList.Add(graphView);

                        }
                    }

                    // Cast throws if a created chart view is not an MvxFragment; the child
                    // fragment manager makes the pages belong to this fragment.
                    _adapter = new ViewPagerAdapter(ChildFragmentManager, graphsList.Cast<MvxFragment>().ToList());

                    _viewPager.PagingEnabled = false;
                    // The offscreen limit equals the number of charts, so every chart stays
                    // loaded; for example, three charts give a limit of three.
                    _viewPager.OffscreenPageLimit = System.Math.Max(_adapter.Count, 0);
                    _viewPager.Adapter = _adapter;
                }
            }
        }

        #endregion

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            ChangeOrientation(newConfig.Orientation);
        }

        private void ChangeOrientation(Android.Content.Res.Orientation orientation)
        {
            // The filter view is closed on every call, including orientations the default case
            // ignores.
            ViewModel.ShowFilterView = false;

            switch (orientation)
            {
                case Android.Content.Res.Orientation.Portrait:
                    _legendLandscapeLayout.Visibility = ViewStates.Gone;
                    _legendPortraitLayout.Visibility = ViewStates.Visible;
                    ViewModel.Orientation = CoreOrientation.Portrait;
                    break;
                case Android.Content.Res.Orientation.Landscape:
                    _legendLandscapeLayout.Visibility = ViewStates.Visible;
                    _legendPortraitLayout.Visibility = ViewStates.Gone;
                    ViewModel.Orientation = CoreOrientation.Landscape;
                    break;
                // Other orientation values leave the legends and the view model orientation
                // unchanged.
                default:
                    return;
            }
        }

        public override void OnDestroy()
        {
            // The adapter exists only after the chart types have been set, hence the null check
            // before the base teardown.
            _adapter?.ClearItems();

            base.OnDestroy();
        }
    }
}
