/*
 * Shows the animals sorting task screen and inflates its bound layout. It sizes the shifts grid
 * here and, through the base class, the animal ids grid, so every row is visible without inner
 * scrolling. Each grid height is recomputed only when the view model sets a refresh flag to true.
 * Clicking the repeat checkbox scrolls to the bottom, and for a past shift the controls under the
 * parent layout are disabled.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.SortingGate.SortingTask;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;

namespace ObroMex.Droid.Views.Frags.SortingGate.SortingTask
{
    [Register("AnimalsSortingTaskView")]
    [MvxFragmentPresentation(typeof(Core.ViewModels.MainViewModel), Resource.Id.content_frame, true)]
    public class AnimalsSortingTaskView : BaseAnimalsSortingTaskView
    {
        private View _rootView;
        private ScrollView _scrollView;
        private CheckBox _repeatesForCheckBox;
        private bool _needToRefreshShitsItems;

        /// <summary>
        /// Bound target for the days view model's flag; a true value resizes the shifts grid, while
        /// false is only stored.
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
            // Must be set before BindViewModel, because applying the binding can push a true flag
            // at once and SetShiftsLayout reads _rootView.
            _rootView = this.BindingInflate(Resource.Layout.animals_sorting_task_view, null);

            _repeatesForCheckBox = _rootView.FindViewById<CheckBox>(Resource.Id.repeats_for_checkbox);

            _repeatesForCheckBox.Click += RepeatesForCheckBoxClick;

            BindViewModel();

            if (ViewModel.SortingTaskModel.IsPastShift)
            {
                _rootView.FindViewById<LinearLayout>(Resource.Id.parent_layout).DisableControls();
            }

            return _rootView;
        }

        protected override void SetAnimalsLayout()
        {
            AnimalsIdsGrid = _rootView.FindViewById<MvxGridView>(Resource.Id.animals_ids_grid);
            ViewGroup.LayoutParams layoutparams = AnimalsIdsGrid.LayoutParameters;

            int height = (int)Resources.GetDimension(Resource.Dimension.animals_grid_view_item_height);

            // Rows are the id count over the column count, rounded up, times one item height: 7
            // ids in 3 columns give 3 rows, and no ids give height 0.
            layoutparams.Height = (int)Math.Ceiling(ViewModel.SortingTaskAddAnimalsViewModel.AnimalIdsItems.Count / (double)AnimalsIdsGrid.NumColumns) * height;
            AnimalsIdsGrid.LayoutParameters = layoutparams;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<AnimalsSortingTaskView, AnimalsSortingTaskViewModel>();
            set.Bind(this)
                .For(v => v.NeedToRefreshShitsItems)
                .To(vm => vm.SortingTaskDaysViewModel.NeedToRefreshShitsItems);
            set.Apply();
        }

        /// <summary>
        /// Looks up the scroll view on each click and posts the scroll to its queue, so scrolling
        /// to the bottom happens after this handler returns.
        /// </summary>
        private void RepeatesForCheckBoxClick(object sender, EventArgs e)
        {
            _scrollView = _rootView.FindViewById<ScrollView>(Resource.Id.scroll_view);

            ((MvxAppCompatActivity)Context).RunOnUiThread(() =>
            {
                _scrollView.Post(AdjustScrollView);
            });
        }

        protected void SetShiftsLayout()
        {
            View gridView = _rootView.FindViewById<MvxGridView>(Resource.Id.shifts_grid_view);
            ViewGroup.LayoutParams layoutparams = gridView.LayoutParameters;

            int height = (int)Resources.GetDimension(Resource.Dimension.animals_grid_view_item_height);

            // Two shifts per row: 5 shifts give ceil(2.5) = 3 rows of item height.
            layoutparams.Height = (int)Math.Ceiling(ViewModel.SortingTaskDaysViewModel.ShiftsList.Count / 2d) * height;
            gridView.LayoutParameters = layoutparams;
        }

        private void AdjustScrollView()
        {
            _scrollView.FullScroll(FocusSearchDirection.Down);
        }

        public override void OnDestroyView()
        {
            // Detaches the handler added in OnCreateView so the old checkbox no longer references
            // this fragment; a new view attaches it again.
            _repeatesForCheckBox.Click -= RepeatesForCheckBoxClick;
            base.OnDestroyView();
        }
    }
}
