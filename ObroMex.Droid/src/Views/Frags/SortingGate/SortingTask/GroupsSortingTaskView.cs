/*
 * Shows a sorting task's groups screen as a fragment in the main content frame. It inflates a
 * bound layout and links its NeedToRefreshShitsItems property to the repeat-every view model's
 * flag. It resizes the shifts grid each time that flag becomes true. When the task is for a past
 * shift, it hands the currentShift layout to ViewsHelper.DisableControls after binding.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.SortingGate.SortingTask;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Math = System.Math;


namespace ObroMex.Droid.Views.Frags.SortingGate.SortingTask
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Android.Runtime.Register("GroupsSortingTaskView")]
    public class GroupsSortingTaskView : BaseFragmentView<GroupsSortingTaskViewModel>
    {
        private View _rootView;
        private bool _needToRefreshShitsItems;

        /// <summary>
        /// Setting true recomputes the shifts grid height; setting false only stores the value, so
        /// the grid keeps whatever height it had.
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
            this.ParentActivity.HideActionBar(true);
            _rootView = this.BindingInflate(Resource.Layout.sorting_task_groups_view, null);
            // Binding comes after inflation because the bound setter may run as soon as the set is
            // applied, and SetShiftsLayout reads _rootView.
            BindViewModel();

            if (ViewModel.SortingTaskModel.IsPastShift)
            {
                var scrollView = _rootView.FindViewById<LinearLayout>(Resource.Id.currentShift);
                ViewsHelper.DisableControls(scrollView);
            }
            return _rootView;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<GroupsSortingTaskView, GroupsSortingTaskViewModel>();
            set.Bind(this).For(v => v.NeedToRefreshShitsItems).
          To(vm => vm.SortingTaskRepeatEveryViewModel.NeedToRefreshShitsItems);

            set.Apply();
        }

        protected void SetShiftsLayout()
        {
            var gridView = (View)_rootView.FindViewById<MvxGridView>(Resource.Id.shiftsListView);

            var layout = gridView.LayoutParameters;
            var singleItemHeith = (int)Resources.GetDimension(Resource.Dimension.shifts_repeats_every_grid_item_height);
            // Rows are the shift count over two, rounded up, times one item's height in pixels.
            // For example, 5 shifts with a 48 px item give ceil(2.5) = 3 rows, so 144 px; an empty
            // list gives height 0.
            layout.Height = (int)(Math.Ceiling(ViewModel.SortingTaskRepeatEveryViewModel.ShiftsList.Count / 2.0) * (singleItemHeith)); // div by 2 -> two elements in a row
            gridView.LayoutParameters = layout;
        }
    }
}
