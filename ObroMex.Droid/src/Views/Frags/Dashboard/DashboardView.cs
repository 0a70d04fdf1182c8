/*
 * Builds the dashboard screen inside the main content frame. It inflates the bound layout, moves
 * the reports list below the alerts in suspend mode, binds the title and sets up the alerts pager
 * with a page indicator. A tap on an alert page runs the view model's AlertSelectedCommand with
 * the pager's current index. Pager padding depends on screen width and is worked out again on each
 * configuration change.
 */
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using ObroMex.Core;
using ObroMex.Core.ViewModels;
using ObroMex.Droid.CustomControls.Pager;
using ObroMex.Droid.CustomControls.PageIndicator;
using ObroMex.Droid.Utiles;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Dashboard
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("DashboardView")]
    public class DashboardView : BaseFragmentView<DashboardViewModel>
    {
        private CirclePageIndicator _alertIndicator;
        private AlertsPagerAdapter _alertsAdapter;
        private BindableViewPager _alertsPager;
        private ViewGroup _rootView;
        private MvxListView _reportsGrid;

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Screen width in pixels can change with the configuration, so the pager padding is
            // worked out again.
            SetLayoutPager();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar(false);
            _rootView = this.BindingInflate(Resource.Layout.dashboard_view, null) as ViewGroup;

            AppThemeUtil.AddGradientBackGround(_rootView);

            // The grid must be found before SetSuspendMode, which changes its template and layout
            // rules.
            _reportsGrid = _rootView.FindViewById<MvxListView>(Resource.Id.dashboardReportsGridView);
            if (ViewModel.IsInSuspendMode)
                SetSuspendMode();

            BindViewModel();
            // InitPager runs after the root view is inflated, because it finds the pager and
            // indicator inside it.
            InitPager();

            PermissionUtil.HavePermissons(1, null);
            return _rootView;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (_alertsAdapter != null)
            {
                // Unhooks the handler that InitPager added, so the adapter no longer calls this
                // fragment once its view is gone.
                _alertsAdapter.ItemClick -= OnAlertsAdapterItemClick;
            }
        }

        private void SetSuspendMode()
        {
            var alertsLayout = _rootView.FindViewById<LinearLayout>(Resource.Id.alerts_layout);

            _reportsGrid.ItemTemplateId = Resource.Layout.dashboard_report_item_suspended;
            RelativeLayout.LayoutParams layoutParams = _reportsGrid.LayoutParameters as RelativeLayout.LayoutParams;
            // The grid is anchored below the alerts block, which is then made visible.
            layoutParams.AddRule(LayoutRules.Below, Resource.Id.alerts_layout);
            _reportsGrid.LayoutParameters = layoutParams;
            alertsLayout.Visibility = ViewStates.Visible;
        }

        private void SetLayoutPager()
        {
            if (_alertsPager == null)
            {
                return;
            }
            _alertsPager.SetClipToPadding(false);
            // On a screen 1080 px wide, the padding is 162 px on each side and the page margin is
            // 81 px. Turning off clip-to-padding lets the neighbouring pages show inside that
            // padding.
            int padding = (int)(Resources.DisplayMetrics.WidthPixels * 0.15);
            _alertsPager.SetPadding(padding, 0, padding, 0);
            _alertsPager.PageMargin = padding / 2;
            // Keeps up to three pages on each side attached, so the adapter can find position+1
            // and position+2 when fading.
            _alertsPager.OffscreenPageLimit = 3;
        }

        private void InitPager()
        {
            _alertsPager = _rootView.FindViewById<BindableViewPager>(Resource.Id.alertsViewPager);
            // The adapter gets its own binding context, which reuses the fragment's inflater
            // holder and has a null source.
            _alertsAdapter = new AlertsPagerAdapter(Activity, new MvxAndroidBindingContext(Context, ((IMvxAndroidBindingContext)BindingContext).LayoutInflaterHolder, null));
            // Must run after _alertsPager is assigned; before that, SetLayoutPager returns without
            // doing anything.
            SetLayoutPager();
            _alertsPager.Adapter = _alertsAdapter;
            // Registering the adapter as a listener is what sends scroll events to its fading
            // code.
            _alertsPager.AddOnPageChangeListener(_alertsAdapter);
            _alertsAdapter.ItemClick += OnAlertsAdapterItemClick;

            _alertIndicator = _rootView.FindViewById<CirclePageIndicator>(Resource.Id.alertIndicator);
            _alertIndicator.SetViewPager(_alertsPager);
            _alertIndicator.SetSnap(true);
            // The indicator does not save or restore its own state.
            _alertIndicator.SaveEnabled = false;
        }

        private void OnAlertsAdapterItemClick() =>
            ViewModel.AlertSelectedCommand.Execute(_alertsPager.CurrentItem);

        private void BindViewModel()
        {
            CreateBindingSet<DashboardView, DashboardViewModel>()
                .Bind<DashboardView>(this).For(v => v.Title).To(vm => vm.Title)
                .Apply();
        }
    }
}
