/*
 * Builds a group rumination-consistency chart with a side panel whose open state is bound to
 * ConsistencyInfo.IsPanelOpen on the view model. OnCreateView inflates the layout, looks up the
 * four containers and applies the panel state. Only then does it bind and insert the chart,
 * because SetIsPanelOpen needs those containers. Each state change resizes the panel and chart by
 * layout weight. AddGraphData adds two rumination series and two threshold lines. It shares the
 * base axis range and zoom limit with the heat-stress charts, but the opening window ends at 80%
 * of the axis.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Syncfusion.Charts;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.ViewModels.Cards;
using ObroMex.Droid.Views.Frags.Charts.Controls;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.Charts
{
	public abstract class BaseGroupConsistencyView : BaseGroupChartView
	{
		protected override int MaxDays => 420;

		protected override int MinDays => 7;

		private View _rootView;
		private FrameLayout _chartLayout;
		private ViewGroup _chartPanel;
		private RelativeLayout _chartConsistencyLayout;
		private RelativeLayout _chartPanelLayout;
		/// <summary>
		/// Starts false, and changes reach the layout only through the IsPanelOpen setter.
		/// </summary>
		private bool _isPanelOpen;

		public bool IsPanelOpen
		{
			get => _isPanelOpen;
			set
			{
				// An unchanged value is ignored, so a binding that repeats the same state does not
				// rebuild the layout.
				if (_isPanelOpen == value)
				{
					return;
				}

				_isPanelOpen = value;
				SetIsPanelOpen();
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The chart is built and added to _chartLayout by hand at the end of this method.
			IsChartCreationNeeded = false;
			_rootView = OnCreateView(inflater, container, savedInstanceState, Resource.Layout.view_graph_consistency);

			_chartConsistencyLayout = _rootView.FindViewById<RelativeLayout>(Resource.Id.chart_consistency_root);
			_chartPanelLayout = _rootView.FindViewById<RelativeLayout>(Resource.Id.chart_panel_layout_root);
			_chartLayout = _rootView.FindViewById<FrameLayout>(Resource.Id.chart_layout);
			_chartPanel = _rootView.FindViewById<ViewGroup>(Resource.Id.chart_panel_unavailable);

			// The state is applied once here because a bound value of false equals the initial
			// field and would not pass the setter's change check.
			SetIsPanelOpen();

			var set = this.CreateBindingSet<BaseGroupConsistencyView, BaseChartViewModel>();

			set.Bind(this)
				.For(v => v.IsPanelOpen)
				.To(vm => vm.ConsistencyInfo.IsPanelOpen);

			set.Apply();

			_chartLayout.AddView(CreateChart());
			return _rootView;
		}

		/// <summary>
		/// The four layout fields must already have been found in OnCreateView. Both layouts get
		/// LinearLayout weights with a width of 0, so the weights alone split the width.
		/// </summary>
		private void SetIsPanelOpen()
		{
			// The panel and chart are detached before their layout parameters change, then
			// re-added and laid out again at the end.
			_chartPanelLayout.RemoveView(_chartPanel);
			_chartConsistencyLayout.RemoveView(_chartLayout);

			if (IsPanelOpen)
			{
				_chartPanelLayout.Visibility = ViewStates.Visible;
				// When open, the panel takes 0.2 of the width and the chart takes 0.8.
				_chartPanelLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.2f);
				_chartConsistencyLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.8f);
			}
			else
			{
				// When closed, the panel has zero weight and stays invisible, and the chart takes
				// the full width.
				_chartPanelLayout.Visibility = ViewStates.Invisible;
				_chartPanelLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0f);
				_chartConsistencyLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1f);
			}

			_chartPanelLayout.AddView(_chartPanel);
			_chartConsistencyLayout.AddView(_chartLayout);
			_chartPanel.RequestLayout();
			_chartLayout.RequestLayout();
		}

		protected override async Task AddGraphData()
		{
			var taskList = new List<Task>();
			// The variability series is drawn as a filled area with no outline. The callback skips
			// any series that is not an AreaSeries.
			var task = SetChartDataTask(SeriesNames.VariabilityOfDailyRumination, (obj) =>
			{
				var serie = obj as AreaSeries;
				if (serie != null)
				{
					serie.StrokeWidth = 0;
					serie.StrokeColor = Color.Transparent;
				}
			});
			if (task != null)
			{
				taskList.Add(task);
			}

			task = SetChartDataTask(SeriesNames.AverageDailyRumination, null);
			if (task != null)
			{
				taskList.Add(task);
			}

			// Two fixed horizontal lines are added at 100 and 120, with widths of 2 and 30.
			AddThreshold(100, 2, "#FFCC08");
			AddThreshold(120, 30, "#4DF04D3A");

			if (taskList.Count > 0)
			{
				// The method returns as soon as either series task finishes, so the other may
				// still be loading.
				await Task.WhenAny(taskList);
			}
		}

		protected override DateTimeAxis GetHorizontalAxis()
		{
			IsDisplayDays = false;
			return base.GetHorizontalAxis();
		}

		public override NumericalAxis GetVerticalAxis()
		{
			var axis = base.GetVerticalAxis();
			axis.Maximum = 800;
			axis.Minimum = 0;
			return axis;
		}

		public override SFZoomBehavior AddPanAndZoomBehavior()
		{
			var res = base.AddPanAndZoomBehavior();
			if (Zoom != null)
			{
				// Gives the same maximum zoom level as the heat-stress charts: 420 / 7 = 60, times
				// 0.5, is 30.
				Zoom.MaximumZoomLevel = (float)(MaxDays / MinDays * 0.5);
			}

			// A factor of 180/420 × 0.8 ≈ 0.343 and a position of (1 − 0.429) × 0.8 ≈ 0.457 make
			// the opening window end at 0.8 of the axis.
			Chart.PrimaryAxis.ZoomFactor = 180f / MaxDays * 0.8;
			Chart.PrimaryAxis.ZoomPosition = (1 - 180f / MaxDays) * 0.8;
			return res;
		}
	}
}
