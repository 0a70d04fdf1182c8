/*
 * Shows the reports browser in the main content frame. It inflates the bound layout over a
 * gradient background, calls HideActionBar with false, and binds the fragment's Title to the view
 * model's Title. The binding is made in OnViewCreated, after the view exists and before the base
 * call.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Reports;
using ObroMex.Droid.Utiles;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Reports
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("ReportsBrowserView")]
    public class ReportsBrowserView : BaseFragmentView<ReportsBrowserViewModel>
    {
        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.reports_browser_view, null);
            AppThemeUtil.AddGradientBackGround(_rootView);
            // Called after inflation; the same call in DashboardView comes before inflation.
            ParentActivity.HideActionBar(false);
            return _rootView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Runs before base.OnViewCreated, so the title binding is in place before the base
            // handling.
            BindViewModel();
            base.OnViewCreated(view, savedInstanceState);
        }

        private void BindViewModel()
        {
            CreateBindingSet<ReportsBrowserView, ReportsBrowserViewModel>()
                .Bind<ReportsBrowserView>(this).For(v => v.Title).To(vm => vm.Title)
                .Apply();
        }
    }
}
