/*
 * Base class for the app's MvvmCross fragments. Each lifecycle callback calls the base
 * implementation and logs the view state through the debug trace provider. On resume, pause and
 * destroy it also tells the view model about navigation when the view model implements
 * INavigationAware. Title and ViewModelInitialize are binding targets that forward to the hosting
 * MainView and to an overridable hook. AddBlocker lays a touch-catching view sized from the
 * content's measured heights, and OnDestroyView drops it so the next view gets its own.
 */
using Android.Runtime;
using View = Android.Views.View;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.ViewModels;
using System;
using ObroMex.Core.Interfaces;
using Android.OS;
using Android.Views;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views.Animations;
using ObroMex.Core.IProviders;
using ObroMex.Core.Infra;

namespace ObroMex.Droid.Views.Frags
{
    public abstract class BaseFragmentView<T> : MvxFragment<T> where T : MvxViewModel
    {
        /// <summary>
        /// Resolved once, when the fragment object is constructed, so the dependency must be
        /// registered before any fragment is created.
        /// </summary>
        readonly IDebugTraceProvider _debugTrace = AppServices.GetIocDependcy<IDebugTraceProvider>();

        public BaseFragmentView()
        {
        }

        /// <summary>
        /// The Xamarin runtime uses this constructor to wrap an existing Java instance of the
        /// fragment.
        /// </summary>
        public BaseFragmentView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {            
        }

        /// <summary>
        /// Null when the fragment is detached or its activity is not a MainView, so callers use ?.
        /// here or rely on being attached.
        /// </summary>
        public MainView ParentActivity => Activity as MainView;

        private string _title;

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                // A null title is stored but not pushed, so the activity keeps the title it
                // already shows.
                if (_title != null)
                    ParentActivity?.SetContextTitle(_title);
            }
        }

        private bool _viewModelInitialize;

        public bool ViewModelInitialize {
            get => _viewModelInitialize;
            set
            {
                _viewModelInitialize = value;
                // Every set to true runs the hook again, even if the value was already true;
                // setting false only stores the value.
                if (_viewModelInitialize)
                    ViewModelInitialized();
            } 
        }

        protected virtual void ViewModelInitialized()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _debugTrace.LogViewState(typeof(T), "Android --> On Create");
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            var result = base.OnCreateView(inflater, container, savedInstanceState);
            _debugTrace.LogViewState(typeof(T), "Android --> On Create View");
            return result;
        }
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // The blocker belonged to the view being destroyed. Clearing it makes the next
            // AddBlocker call add a new blocker to the new view instead of resizing a detached
            // one.
            _viewBlocker = null;
            _debugTrace.LogViewState(typeof(T), "Android --> On Destroy View");
        }

        public override void OnResume()
        {
            base.OnResume();
            _debugTrace.LogViewState(typeof(T), "Android --> On Resume");
            // Makes the activity rebuild its options menu for the fragment now shown.
            Activity.InvalidateOptionsMenu();
            (ViewModel as INavigationAware)?.OnNavigateTo(); 
        }
        public override void OnPause()
        {
            base.OnPause();
            _debugTrace.LogViewState(typeof(T), "Android --> On Pause");
            // Any open search bar is closed before the view model is told it is being left.
            ParentActivity?.CloseSearchBar();
            (ViewModel as INavigationAware)?.OnNavigateFrom();
        }
        public override void OnDestroy()
        {
            // Bindings are cleared before the base teardown and before the view model's OnDestroy,
            // so no binding pushes values into a fragment that is going away.
            this.ClearAllBindings();
            base.OnDestroy();

            _debugTrace.LogViewState(typeof(T), "Android --> On Destroy");
            (ViewModel as INavigationAware)?.OnDestroy();
        }

        /// <summary>
        /// Lays a clickable empty view over the content so it catches every touch. The first call
        /// after the view is created adds the blocker and later calls only resize it, so there is
        /// one blocker per fragment view.
        /// Context must be an MvxAppCompatActivity.
        /// </summary>
        protected void AddBlocker(ViewGroup parentView, Context context)
        {
            (context as MvxAppCompatActivity).RunOnUiThread(() =>
            {
                // Runs on the UI thread because the view tree is read and changed here.
                var totalMeasuredHeight = CalculateMeasuredHeight(parentView);
                if (_viewBlocker == null) {
                    _viewBlocker = new View(context) {
                        LayoutParameters = new Android.Views.ViewGroup.LayoutParams(parentView.MeasuredWidth, totalMeasuredHeight),
                        Clickable = true
                    };
                    parentView.AddView(_viewBlocker);
                } else {
                    _viewBlocker.LayoutParameters.Height = totalMeasuredHeight;
                    _viewBlocker.LayoutParameters.Width = parentView.MeasuredWidthAndState;
                }
            });
        }
        
        /// <summary>
        /// A ScrollView holds one child. The blocker goes inside that child only when it is a
        /// ViewGroup; otherwise nothing happens.
        /// </summary>
        protected void AddBlocker(ScrollView parentScroll, Context context)
        {
            
            if (parentScroll.GetChildAt(0) is ViewGroup parentView) {
                AddBlocker(parentView, context);
            }
        }

        /// <summary>
        /// Sums the measured heights of the leaf views below the given view, recursing into nested
        /// groups; a group's own height is not counted. Example: a group holding a 40 px view and a
        /// nested group of 20 px and 30 px views gives 40 + 20 + 30 = 90. A non-group view returns
        /// its own measured height, and an empty group returns 0.
        /// </summary>
        int CalculateMeasuredHeight(View view)
		{
            if (view is ViewGroup viewGroup) {
                var acc = 0;
                for (int i = 0; i < viewGroup.ChildCount; ++i) {
                    if (viewGroup.GetChildAt(i) is ViewGroup childGroup)
                        acc += CalculateMeasuredHeight(childGroup);
                    else
                        acc += viewGroup.GetChildAt(i).MeasuredHeight;
                }
                return acc;
            }
            return view.MeasuredHeight;
        }


        private View _viewBlocker;
    }
}
