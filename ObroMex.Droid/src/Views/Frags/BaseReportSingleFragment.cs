/*
 * OnCreateView inflates the layout given by ResId and gives the report recycler a ReportsAdapter
 * built on this fragment's binding context. It then binds the view model's Title, CloseSwipe and
 * ViewModelInitialize to this fragment. While the page is resumed the screen follows the sensor;
 * pausing pins it to portrait and reapplies the portrait state.
 */
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using ObroMex.Core.ViewModels.Reports;
using ObroMex.Droid.Views.Frags.Reports.Controls;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags
{
    /// <summary>
    /// Base for a single report page: the Short columns when upright, all (Long) when sideways,
    /// and each turn is logged as an analytics event.
    /// </summary>
    public abstract class BaseReportSingleFragment<T> : BaseFragmentView<T> where T : BaseReportsViewModel
    {
        protected abstract int ResId { get; }
        protected View CurrentRootView { get; private set; }
        private ReportMvxRecyclerView  _reportMvxRecyclerView;
        private bool _closeSwipe;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            CurrentRootView = this.BindingInflate(ResId, null);
            _reportMvxRecyclerView = CurrentRootView.FindViewById<ReportMvxRecyclerView>(Resource.Id.ListReportMvxRecyclerView);

            // The adapter is given this fragment's binding context, so its rows bind within the
            // same context.
            _reportMvxRecyclerView.Adapter = new ReportsAdapter((IMvxAndroidBindingContext)BindingContext);
            // Runs after the recycler is found, so the first CloseSwipe value already reaches it.
            BindViewModel();

            return CurrentRootView;
        }

        /// <summary>
        /// Overrides that add bindings must still call Apply on their set. The three bindings here
        /// target setters in this class and in BaseFragmentView.
        /// </summary>
        protected virtual void BindViewModel()
        {
            var bindingSet = this.CreateBindingSet<BaseReportSingleFragment<T>, T>();
            bindingSet.Bind(this).For(v => v.Title).To(vm => vm.Title);
            bindingSet.Bind(this).For(v => v.CloseSwipe).To(vm => vm.CloseSwipe);
            bindingSet.Bind(this).For(v => v.ViewModelInitialize).To(vm => vm.ViewModelInitialize);

            bindingSet.Apply();
        }
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            ChangeOrientation(newConfig.Orientation);
            
            // Resolved from the MvvmCross container on each change. The event value is the name of
            // the Android orientation enum value, such as "Landscape".
            var analyticService = Mvx.IoCProvider.Resolve<IAnalyticService>();
            analyticService.TrackEvent("report_orientation_change", newConfig.Orientation.ToString());
        }

        protected virtual void ChangeOrientation(Orientation orientation)
        {
            var displayType = ReportType.Short;
            var isPortrait = orientation == Orientation.Portrait;
            if (!isPortrait)
            {
                displayType = ReportType.Long;
            }
            ParentActivity.HideActionBar(!isPortrait);

            // Skipped when the view model already has the chosen display type.
            if (ViewModel.ReportDisplayType != displayType)
                ViewModel.ChangeDisplayType(displayType);
        }
        public override void OnResume()
        {
            // Set before base.OnResume so rotation is allowed while the page is shown.
            ParentActivity.RequestedOrientation = ScreenOrientation.Sensor;
            base.OnResume();
            ChangeOrientation(ParentActivity.Resources.Configuration.Orientation);
        }

        public override void OnPause()
        {
            ParentActivity.RequestedOrientation = ScreenOrientation.Portrait;
            base.OnPause();
            // Leaving the page forces the portrait state, so the next screen finds the action bar
            // shown and the Short display type set.
            ChangeOrientation(Orientation.Portrait);
        }

        public bool CloseSwipe {
            get => _closeSwipe;
            set {
                _closeSwipe = value;
                // Any set, true or false, asks the recycler to close its open swipes. Before
                // OnCreateView the recycler is null and nothing happens.
                _reportMvxRecyclerView?.CloseSwipe();
            }
        } 
    }
}
