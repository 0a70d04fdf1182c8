/*
 * Shows the analytic presenter screen as a fragment in the main activity's content frame. It hides
 * the action bar and returns a bound layout, declaring no bindings of its own.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Setup;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Setup
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register(nameof(AnalyticPresenterView))]
    public class AnalyticPresenterView : BaseFragmentView<AnalyticPresenterViewModel>
    {
        #region FIELD
        private View _rootView;
        #endregion

        
        #region METHOD
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar();
            // The layout is inflated with a null parent, so it is not attached here; the fragment
            // manager adds the returned view to the container.
            _rootView = this.BindingInflate(Resource.Layout.view_analytic_presenter, null);

            return _rootView;
        }
        #endregion
    }
}
