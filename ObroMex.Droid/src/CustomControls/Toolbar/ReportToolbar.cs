using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.CustomControls.Toolbar
{
    /// <summary>
    /// A report's title bar, bound to the report's toolbar model (its DataContext). It holds an
    /// upright and a sideways layout and shows the one that fits the screen's orientation.
    /// </summary>
    public class ReportToolbar : MvxFrameControl
    {
        public ReportToolbar(Context context, IAttributeSet attrs) : base(0, context, attrs)
        {
            // Inflated at once, so the layouts exist before any data context is set.
            Content = AndroidBindingContext.BindingInflate(Resource.Layout.report_toolbar, this);
            ToolbarPortraitLayout = Content.FindViewById<ViewGroup>(Resource.Id.report_toolbar_portrait);
            ToolbarLandscapeLayout = Content.FindViewById<ViewGroup>(Resource.Id.report_toolbar_landscape);
            ShowLayoutFor(Resources.Configuration.Orientation);
        }

        public ViewGroup ToolbarPortraitLayout { get; }

        public ViewGroup ToolbarLandscapeLayout { get; }

        protected override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            ShowLayoutFor(newConfig.Orientation);
        }

        private void ShowLayoutFor(Orientation orientation)
        {
            var landscape = orientation == Orientation.Landscape;
            ToolbarPortraitLayout.Visibility = landscape ? ViewStates.Gone : ViewStates.Visible;
            ToolbarLandscapeLayout.Visibility = landscape ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
