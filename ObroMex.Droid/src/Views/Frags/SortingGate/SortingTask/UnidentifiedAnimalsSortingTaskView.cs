/*
 * Shows the unidentified-animals sorting task screen as a fragment in the main content frame. It
 * inflates a bound layout and binds NeedToRefreshShitsItems to the repeat-every view model's flag.
 * A true value resizes the shifts grid to fit all rows. When the task is for a past shift, the
 * currentShift layout is passed to ViewsHelper.DisableControls once binding is done.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.SortingGate.SortingTask;
using ObroMex.Core.ViewModels.SortingGate.SortingTask.Shared;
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
    [Android.Runtime.Register("UnidentifiedAnimalsSortingTaskView")]
    public class UnidentifiedAnimalsSortingTaskView : BaseFragmentView<UnidentifiedAnimalsSortingTaskViewModel>
    {
        private View _rootView;
        private bool _needToRefreshShitsItems;

        /// <summary>
        /// Only a true value triggers a resize; false is stored and the grid keeps its last height.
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
            _rootView = this.BindingInflate(Resource.Layout.sorting_task_unidentified_animals_view, null);
            // Runs after inflation because applying the set may call the setter at once, and
            // SetShiftsLayout needs _rootView to find the grid.
            BindViewModel();
            if(ViewModel.SortingTaskModel.IsPastShift)
            {
                var scrollView = _rootView.FindViewById<LinearLayout>(Resource.Id.currentShift);
                ViewsHelper.DisableControls(scrollView);
            }
              
            return _rootView;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<UnidentifiedAnimalsSortingTaskView, UnidentifiedAnimalsSortingTaskViewModel>();
            set.Bind(this).For(v => v.NeedToRefreshShitsItems).
          To(vm => vm.SortingTaskRepeatEveryViewModel.NeedToRefreshShitsItems);

            set.Apply();
        }

        protected void SetShiftsLayout()
        {
            var gridView = (View)_rootView.FindViewById<MvxGridView>(Resource.Id.shiftsListView);

            var layout = gridView.LayoutParameters;
            var singleItemHeith = (int)Resources.GetDimension(Resource.Dimension.shifts_repeats_every_grid_item_height);
            // Height is the shift count halved and rounded up, times one item's pixel height. For
            // example, 4 shifts give 2 rows and 5 shifts give 3; zero shifts collapse the grid to
            // height 0.
            layout.Height = (int)(Math.Ceiling(ViewModel.SortingTaskRepeatEveryViewModel.ShiftsList.Count / 2.0) * (singleItemHeith)); // div by 2 -> two elements in a row
            gridView.LayoutParameters = layout;
        }

    }
}
