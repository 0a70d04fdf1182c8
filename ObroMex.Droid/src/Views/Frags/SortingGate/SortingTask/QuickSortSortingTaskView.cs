/*
 * Shows the quick sort task screen. It inflates its bound layout and disables the controls under
 * the parent layout for a past shift. It sizes the animal ids grid whenever the base class's
 * refresh flag turns true.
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
    [Register("QuickSortSortingTaskView")]
    [MvxFragmentPresentation(typeof(Core.ViewModels.MainViewModel), Resource.Id.content_frame, true)]
    public class QuickSortSortingTaskView : BaseAnimalsSortingTaskView
    {
        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar(true);
            // Set before the base class's OnViewCreated applies its binding, since
            // SetAnimalsLayout reads _rootView.
            _rootView = this.BindingInflate(Resource.Layout.quicksort_sorting_task_view, null);
            BindViewModel();

            if (ViewModel.SortingTaskModel.IsPastShift)
            {
                _rootView.FindViewById<LinearLayout>(Resource.Id.parent_layout).DisableControls();
            }

            return _rootView;
        }

        private void BindViewModel()
        {
            // This set holds no bindings of its own; the refresh flag binding comes from the base
            // class.
            var set = this.CreateBindingSet<QuickSortSortingTaskView, QuickSortSortingTaskViewModel>();
            set.Apply();
        }

        protected override void SetAnimalsLayout()
        {
            AnimalsIdsGrid = _rootView.FindViewById<MvxGridView>(Resource.Id.animals_ids_grid);
            ViewGroup.LayoutParams layoutparams = AnimalsIdsGrid.LayoutParameters;

            int height = (int)Resources.GetDimension(Resource.Dimension.animals_grid_view_item_height);

            // Height is rows times one item height, where rows are ids over columns rounded up: 10
            // ids in 4 columns give 3 rows.
            layoutparams.Height = (int)Math.Ceiling(ViewModel.SortingTaskAddAnimalsViewModel.AnimalIdsItems.Count / (double)AnimalsIdsGrid.NumColumns) * height;
            AnimalsIdsGrid.LayoutParameters = layoutparams;
        }
    }
}
