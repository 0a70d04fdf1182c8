/*
 * An MvvmCross fragment that shows a WrapperReportList in a ReportMvxRecyclerView. OnCreateView
 * inflates the layout with bindings and hooks the recycler's StateChanged event. It then attaches
 * a ReportsAdapter built on the fragment's binding context. Finally it binds the adapter's items
 * to the list and CloseSwipeView to the view model's CloseSwipe value. An open state from the
 * recycler runs OnOpen, and any change to the bound value closes swiped rows.
 */
using System;
using System.Linq.Expressions;
using Android.OS;
using Android.Views;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Droid.CustomViews;
using ObroMex.Droid.Views.Frags.Reports.Controls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Reports
{
    public class ReportListFragment : CustomMvxFragmentCache
    {
        #region Fields

        private View _rootView;
        private ReportsAdapter _adapter;
        private ReportMvxRecyclerView _reportMvxRecyclerView;

        bool _closeSwipeView;
        #endregion


        #region Properties
        public Action OnOpen { get; set; }

        /// <summary>
        /// Every assignment calls CloseSwipe, whether the value is true or false. The value itself
        /// is never checked.
        /// </summary>
        public bool CloseSwipeView
        {
            get => _closeSwipeView;
            set
            {
                _closeSwipeView= value;
                CloseSwipe();
            }
        }
        #endregion


        #region Methods


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.reports_list_content, null);

            _reportMvxRecyclerView = _rootView.FindViewById<ReportMvxRecyclerView>(Resource.Id.reports_list_content_recycler_view);
            _reportMvxRecyclerView.StateChanged += _reportMvxRecyclerView_StateChanged;

            // The adapter must be created and attached before BindViewModel, because the binding
            // set targets _adapter.
            _adapter = new ReportsAdapter(BindingContext);
            _reportMvxRecyclerView.Adapter = _adapter;
            BindViewModel();
            return _rootView;
        }

        private void _reportMvxRecyclerView_StateChanged(object sender, bool open)
        {
            if (open)
            {
                // Only the open state is forwarded, and nothing happens if no OnOpen callback is
                // set.
                OnOpen?.Invoke();
            }
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<ReportListFragment, WrapperReportList>();
            set.Bind(_adapter)
               .For(v => v.ItemsSource)
               .To(vm => vm.List);

            set.Bind(this)
              .For(v => v.CloseSwipeView)
              .To(vm => vm.CloseSwipe);

            set.Apply();
        }

        public void CloseSwipe() 
        {
            // The null-conditional call makes a binding update that arrives after OnDestroyView
            // has cleared the reference do nothing.
            _reportMvxRecyclerView?.CloseSwipe();
        }

        public override void OnDestroyView()
        {
            // Unhooking before dropping the reference stops the recycler from keeping a handler
            // that points back into this fragment.
            _reportMvxRecyclerView.StateChanged -= _reportMvxRecyclerView_StateChanged;
            _reportMvxRecyclerView = null;

            base.OnDestroyView();
        }
        #endregion
    }
}
