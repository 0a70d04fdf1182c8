/*
 * Shows the report sorting task screen, a fragment built directly on BaseFragmentView rather than
 * the animals base, so it has no animal ids grid. It inflates its bound layout, binds the
 * repeat-every view model's refresh flag, and resizes the shifts grid each time that flag becomes
 * true. For a past shift, the controls under the parent layout are disabled.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.SortingGate.SortingTask;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;

namespace ObroMex.Droid.Views.Frags.SortingGate.SortingTask
{
    [Register("ReportSortingTaskView")]
    [MvxFragmentPresentation(typeof(Core.ViewModels.MainViewModel), Resource.Id.content_frame, true)]
    public class ReportSortingTaskView : BaseFragmentView<ReportSortingTaskViewModel>
    {
        private View _rootView;
        private bool _needToRefreshShitsItems;

        /// <summary>
        /// A true value from the binding recomputes the shifts grid height; false is only stored.
        /// </summary>
        public bool NeedToRefreshShitsItems
        {
            get => _needToRefreshShitsItems;
            set
            {
                _needToRefreshShitsItems = value;
                if (_needToRefreshShitsItems)
                {
                    SetShiftsLayout();
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar(true);
            _rootView = this.BindingInflate(Resource.Layout.report_sorting_task_view, null);
            // Runs after _rootView is set, because applying the set can push a true flag at once
            // into SetShiftsLayout.
            BindViewModel();

            if (ViewModel.SortingTaskModel.IsPastShift)
            {
                _rootView.FindViewById<LinearLayout>(Resource.Id.parent_layout).DisableControls();
            }

            return _rootView;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<ReportSortingTaskView, ReportSortingTaskViewModel>();
            set.Bind(this)
                .For(v => v.NeedToRefreshShitsItems)
                .To(vm => vm.SortingTaskRepeatEveryViewModel.NeedToRefreshShitsItems);
            set.Apply();
        }

        protected void SetShiftsLayout()
        {
            View gridView = _rootView.FindViewById<MvxGridView>(Resource.Id.shifts_grid_view);
            ViewGroup.LayoutParams layoutparams = gridView.LayoutParameters;

            int height = (int)Resources.GetDimension(Resource.Dimension.animals_grid_view_item_height);

            // Two shifts per row: 3 shifts give ceil(1.5) = 2 rows, so the grid is two item
            // heights tall.
            layoutparams.Height = (int)Math.Ceiling(ViewModel.SortingTaskRepeatEveryViewModel.ShiftsList.Count / 2d) * height;
            gridView.LayoutParameters = layoutparams;
        }
    }
}
