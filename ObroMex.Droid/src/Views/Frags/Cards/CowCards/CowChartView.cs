/*
 * Shows one chart at a time for a cow card inside a pager, with a legend laid out differently for
 * portrait and landscape. OnCreateView inflates the layout, installs an empty adapter and then
 * applies bindings. When the view model supplies GraphTypesItems, SetCharts builds a chart view
 * per type through ViewFactory and replaces the adapter; SelectedGraph then moves the pager to the
 * item's Index. The current configuration on resume, and any later configuration change, chooses
 * the visible legend and is written back to the view model's Orientation.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.Chart;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Droid.Adapters;
using ObroMex.Droid.CustomControls.Pager;
using ObroMex.Droid.Helpers;
using ObroMex.Droid.Views.Frags.Charts;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Views;

namespace ObroMex.Droid.Views.Frags.Cards.CowCards
{
    public class CowChartView : BaseFragmentView<CowChartViewModel>
    {
        #region fields

        /// <summary>
        /// Replaced each time SetCharts runs; OnDestroy clears its items.
        /// </summary>
        ViewPagerAdapter _adapter;
        List<IMvxView> _charts;
        ViewGroup _legendLandscapeLayout;
        ViewGroup _legendPortraitLayout;
        View _rootView;
        NonSwipeableViewPager _viewPager;

        #endregion

        ChartTypeItem _selectedGraph;
        List<ChartTypeItem> _graphTypesItems;
        
        public ChartTypeItem SelectedGraph
        {
            get => _selectedGraph;
            set
            {
                _selectedGraph = value;

                // Index is used directly as the pager position. Since SetCharts skips types that
                // yield no view, positions count only the charts that were created.
                if (_selectedGraph != null)
	                _viewPager.SetCurrentItem(_selectedGraph.Index, true);
            }
        }

        public List<ChartTypeItem> GraphTypesItems
        {
            get => _graphTypesItems;
            set
            {
                _graphTypesItems = value;

                // The pager is found in SetView, which OnCreateView runs before applying bindings,
                // so a value arriving when the bindings apply builds the charts at once.
                if (_viewPager != null)
                {
                    SetCharts();
                }
            }
        }

        void SetCharts()
        {
            _charts = new List<IMvxView>();

            foreach (var item in GraphTypesItems)
            {
                // Each chart view gets this fragment's view model, so all charts share it.
                var view = ViewFactory.CreateGraphView<CowChartViewModel>(item.GraphType, ViewModel);

                if (view != null)
                {
                    _charts.Add(view);
                }
            }

            _adapter = new ViewPagerAdapter(ChildFragmentManager, _charts);
            // The pager neither saves nor restores its own state, and paging is turned off so page
            // changes come through SelectedGraph.
            _viewPager.SaveEnabled = false;
            _viewPager.PagingEnabled = false;
            _viewPager.Adapter = _adapter;
        }

        #region overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _rootView = this.BindingInflate(Resource.Layout.cow_chart_view, null);
            _legendLandscapeLayout = _rootView.FindViewById<ViewGroup>(Resource.Id.llGraphLegendLandscape);
            _legendPortraitLayout = _rootView.FindViewById<ViewGroup>(Resource.Id.llGraphLegendPortrait);

            _legendPortraitLayout.Invalidate();

            // SetView must run before BindViewModel so the pager and adapter exist when bound
            // values arrive.
            SetView();
            BindViewModel();

            return _rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            // The orientation is read from the current configuration; ChangeOrientation sets it
            // again together with the legend visibility.
            ViewModel.Orientation = Resources.Configuration.Orientation == Orientation.Landscape
                ? CoreOrientation.Landscape
                : CoreOrientation.Portrait;

            ChangeOrientation(Resources.Configuration.Orientation);
        }

        #endregion

        #region bindings

        void BindViewModel()
        {
            var set = this.CreateBindingSet<CowChartView, CowChartViewModel>();
            set.Bind(this).For(v => v.SelectedGraph).To(vm => vm.SelectedGraph);
            set.Bind(this).For(v => v.GraphTypesItems).To(vm => vm.GraphTypesItems);
            set.Apply();
        }

        #endregion

        void SetView()
        {
            _viewPager = _rootView.FindViewById<NonSwipeableViewPager>(Resource.Id.viewPager);
            
            // An empty adapter keeps the pager usable until GraphTypesItems arrives.
            _charts = new List<IMvxView>();
            _adapter = new ViewPagerAdapter(ChildFragmentManager, _charts);

            _viewPager.SaveEnabled = false;
            _viewPager.PagingEnabled = false;
            _viewPager.Adapter = _adapter;
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            ChangeOrientation(newConfig.Orientation);
        }

        void ChangeOrientation(Orientation orientation)
        {
            // Orientation values other than portrait and landscape leave the legends and the view
            // model unchanged.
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

        public override void OnDestroy()
        {
            // Null-conditional because the adapter exists only after OnCreateView.
            _adapter?.ClearItems();
            base.OnDestroy();
        }
    }
}
