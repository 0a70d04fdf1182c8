/*
 * Android fragment for ManageSireListViewModel, presented in the MainViewModel host container.
 * OnCreateView hides the parent activity's action bar, inflates a bound layout, and attaches a
 * ReportsAdapter built on this fragment's binding context to the ReportMvxRecyclerView. The
 * floating action button starts hidden. It becomes visible in OnGlobalLayout, which runs once
 * after the main layout's first layout pass. OnDestroyView then drops the view references.
 */
using System.Linq.Expressions;
using Android.App;
using Android.Runtime;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.Design.Widget;
using MvvmCross.Platforms.Android.Binding.Binders;
using ObroMex.Core.Models.Events;
using ObroMex.Droid.Views.Frags.Reports.Controls;
using Java.Lang;
using ObroMex.Core.Infra.ExtensionMethods;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(MainViewModel), 2131230936, true)]
    [Register("MangeSireListView")]
    public class MangeSireListView : BaseFragmentView<ManageSireListViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private View _rootView;



        private FloatingActionButton _fab;
        private ViewGroup _ainLayout;
        private ReportMvxRecyclerView _reportMvxRecyclerView;
        private ReportsAdapter _adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The null-conditional call skips hiding the bar when no parent activity is attached.
            ParentActivity?.HideActionBar();

            _rootView = this.BindingInflate(2131427534, null);
            _ainLayout = _rootView.FindViewById<ViewGroup>(2131231216);
            // Registering the listener here makes OnGlobalLayout fire only after the main layout
            // has been measured and placed.
            _ainLayout.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            _reportMvxRecyclerView = _rootView.FindViewById<ReportMvxRecyclerView>(2131231400);
            // The adapter is given this fragment's binding context, cast to the Android interface,
            // so its item views bind through the same context.
            _adapter = new ReportsAdapter((IMvxAndroidBindingContext)this.BindingContext);
            _reportMvxRecyclerView.Adapter = _adapter;
            _fab = _rootView.FindViewById<FloatingActionButton>(2131231038);
            _fab.Visibility = ViewStates.Gone;
            return _rootView;
        }


        public void OnGlobalLayout()
        {
            // The listener is removed first, so the button is revealed only once; later layout
            // passes do not show it again.
            _ainLayout.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _fab.Visibility = ViewStates.Visible;
        }

        public override void OnDestroyView()
        {
            // The fragment can outlive its view, so these references are cleared to let the old
            // view hierarchy be released.
            _rootView = null;
            _fab = null;
            _ainLayout = null;


            base.OnDestroyView();
        }
    }
}
