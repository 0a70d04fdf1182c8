/*
 * Hosts the expected calving charts in a pager that cannot be swiped, with separate legends for
 * portrait and landscape. OnCreateView inflates the layout, creates the pager with an empty
 * adapter, and then binds SelectedGraph and GraphTypesItems. The binding must follow SetView
 * because both setters use the pager. When the graph list arrives, one chart fragment is built per
 * type and the pager's adapter is replaced; the selected graph then moves the pager to its index.
 * Each resume passes the current orientation to the view model and shows the matching legend.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Support.V4.App;
using ObroMex.Core.ViewModels.ExpectedCalving.Chart;
using ObroMex.Core.ViewModels;
using ObroMex.Droid.Adapters;
using ObroMex.Core.Models.Chart;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using ObroMex.Droid.CustomControls.Pager;
using ObroMex.Droid.Views.Frags.Charts;
using ObroMex.Droid.Helpers;
using Android.Content.Res;
using ObroMex.Core.Enums;
using MvvmCross.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.Reports.ExpectedCalving.Chart
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, false, popBackStackImmediateFlag: MvxPopBackStack.Inclusive)]
    public class ExpectedCalvingChartView : BaseFragmentView<ExpectedCalvingChartViewModel>
    {
        private ViewGroup _legendLandscapeLayout;
        private ViewGroup _legendPortraitLayout;
        private View _rootView;

        private ViewPagerAdapter _adapter;
        private List<BaseChartView> _charts;
        private NonSwipeableViewPager _viewPager;


        private ChartTypeItem _selectedGraph;
        public ChartTypeItem SelectedGraph
        {
            get
            {
                return _selectedGraph;
            }
            // A null selection is stored but leaves the pager where it is; otherwise Index is used
            // directly as the page to scroll to, with animation.
            set
            {
                _selectedGraph = value;
                if (_selectedGraph != null)
                {
                    _viewPager.SetCurrentItem(_selectedGraph.Index, true);
                }
            }
        }

        private List<ChartTypeItem> _graphTypesItems;
        public List<ChartTypeItem> GraphTypesItems
        {
            get
            {
                return _graphTypesItems;
            }
            set
            {
                _graphTypesItems = value;
                // If the list arrives before the pager exists, it is only stored.
                if (_viewPager != null)
                {
                    SetCharts();
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _rootView = this.BindingInflate(Resource.Layout.fragment_expectedcalving_chart, null);
            _legendLandscapeLayout = _rootView.FindViewById<ViewGroup>(Resource.Id.legendLandscapeLayout);
            _legendPortraitLayout = _rootView.FindViewById<ViewGroup>(Resource.Id.legendPortraitLayout);
            _legendPortraitLayout.Invalidate();
            SetView();
            BindViewModel();
            return _rootView;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Any orientation other than landscape is reported as portrait, so the view model gets
            // a value even when ChangeOrientation matches neither case.
            ViewModel.Orientation = Resources.Configuration.Orientation == Orientation.Landscape ? CoreOrientation.Landscape : CoreOrientation.Portrait;
            ChangeOrientation(Resources.Configuration.Orientation);
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<ExpectedCalvingChartView, ExpectedCalvingChartViewModel>();
            set.Bind(this).For(v => v.SelectedGraph).To(vm => vm.SelectedGraph);
            set.Bind(this).For(v => v.GraphTypesItems).To(vm => vm.GraphTypesItems);
            set.Apply();
        }

        private void SetView()
        {
            _viewPager = _rootView.FindViewById<NonSwipeableViewPager>(Resource.Id.chartPager);
            _charts = new List<BaseChartView>();

            // The pager starts with an empty adapter until SetCharts replaces it.
            _adapter = new ViewPagerAdapter(ChildFragmentManager, new List<MvvmCross.Droid.Support.V4.MvxFragment>(_charts));
            _viewPager.Adapter = _adapter;
            _viewPager.PagingEnabled = false;
        }

        private void ChangeOrientation(Orientation orientation)
        {
            // Any other orientation value leaves both legends unchanged.
            switch (orientation)
            {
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

        private void SetCharts()
        {
            _charts = new List<BaseChartView>();

            foreach (var item in GraphTypesItems)
            {
                var graph = ViewFactory.CreateGraphView(item.GraphType, ViewModel);
                // Graph types for which the factory returns null are dropped, so _charts can be
                // shorter than GraphTypesItems.
                if (graph != null)
                {
                    _charts.Add(graph);
                }
            }
            // A new adapter built on ChildFragmentManager replaces the old one, so the pager
            // rebuilds its pages from the new chart list.
            _adapter = new ViewPagerAdapter(ChildFragmentManager, new List<MvvmCross.Droid.Support.V4.MvxFragment>(_charts));
            _viewPager.Adapter = _adapter;
        }

    }
}
