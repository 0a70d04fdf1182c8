/*
 * Shows the form for creating a sorting task as a fragment in the main content frame. Three bound
 * properties link the view to child view models. The animals and shifts flags each resize their
 * grid to fit all rows when set true. A report selection moves focus to the comment field.
 * Clicking either repeat check box scrolls the page to its bottom once layout has settled. Those
 * click handlers are attached in OnCreateView and detached in OnDestroyView, so the two calls must
 * stay paired.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.Models.SortingGate.Wrappers;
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
    [Register("NewSortingTaskView")]

    public class NewSortingTaskView : BaseFragmentView<NewSortingTaskViewModel>
    {
        private View _rootView;
        private ScrollView _scrollView;
        private CheckBox _repeatesForCheckBox;
        private CheckBox _repeatesEveryCheckBox;
        private MvxGridView _animalsIdsGrid;
        private EditText _sortingCommentTxt;
        private bool _needToRefreshShitsItems;
        private SelectItemModel<SortingReportModel> _reportSelectedItem;
        private bool _needToRefreshAnimalItems;

        /// <summary>
        /// Setting true recomputes the shifts grid height; setting false only stores the value and
        /// leaves the grid as it was.
        /// </summary>
        public bool NeedToRefreshShitsItems
        {
            get => _needToRefreshShitsItems;
            set
            {
                _needToRefreshShitsItems = value;
                if(_needToRefreshShitsItems)
                {
                    SetShiftsLayout();
                }
                
            }
        }

        /// <summary>
        /// Each time the bound report selection is set, whatever its value, focus moves to the
        /// sorting comment field.
        /// </summary>
        public SelectItemModel<SortingReportModel> ReportSelectedItem
        {
            get => _reportSelectedItem;
            set 
            {
                _reportSelectedItem = value;
                Focus(_sortingCommentTxt);
            }
        }

        /// <summary>
        /// Setting true resizes the animal ids grid to its current item count; false is only
        /// stored.
        /// </summary>
        public bool NeedToRefreshAnimalItems
        {
            get => _needToRefreshAnimalItems;
            set
            {
                _needToRefreshAnimalItems = value;
                if(_needToRefreshAnimalItems)
                {
                    SetAnimalsLayout();
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.ParentActivity.HideActionBar(true);
            _rootView = this.BindingInflate(Resource.Layout.sorting_task_new_view, null);

            _repeatesForCheckBox = _rootView.FindViewById<CheckBox>(Resource.Id.repeatesForCheckBox);
            _repeatesEveryCheckBox = _rootView.FindViewById<CheckBox>(Resource.Id.repeatesEveryCheckBox);

           // Both repeat check boxes share one handler, which scrolls the page to the bottom;
           // these subscriptions are removed in OnDestroyView.
           _repeatesForCheckBox.Click += CheckBoxClick;
           _repeatesEveryCheckBox.Click += CheckBoxClick;

            // Looked up before binding, so an immediate push of ReportSelectedItem already has a
            // field to focus.
            _sortingCommentTxt = _rootView.FindViewById<EditText>(Resource.Id.sortingCommentTxt);
            BindViewModel();
            return _rootView;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<NewSortingTaskView, NewSortingTaskViewModel>();
            
            set.Bind(this).For(v => v.NeedToRefreshAnimalItems).
                To(vm => vm.SortingTaskAddAnimalsViewModel.NeedToRefreshAnimalItems);

            set.Bind(this).For(v => v.NeedToRefreshShitsItems).
                To(vm => vm.SortingTaskRepeatEveryViewModel.NeedToRefreshShitsItems);

            set.Bind(this).For(v => v.ReportSelectedItem).
                To(vm => vm.SortingTaskSelectReportViewModel.ReportSelectedItem);


            set.Apply();


        }

        private void SetAnimalsLayout()
        {
             _animalsIdsGrid = _rootView.FindViewById<MvxGridView>(Resource.Id.animalsIdsGridView);

            var layout = _animalsIdsGrid.LayoutParameters;
            var singleItemHeith = (int)Resources.GetDimension(Resource.Dimension.shifts_repeats_every_grid_item_height);
            // Rows are the animal id count divided by the grid's column count, rounded up, times
            // the item height shared with the shifts grid. For example, 7 ids in 3 columns give
            // ceil(2.33) = 3 rows.
            layout.Height = (int)(Math.Ceiling(ViewModel.SortingTaskAddAnimalsViewModel.AnimalIdsItems.Count / (double)_animalsIdsGrid.NumColumns) * (singleItemHeith));

            _animalsIdsGrid.LayoutParameters = layout;
        }

        private void SetShiftsLayout()
        {
            var gridView = (View)_rootView.FindViewById<MvxGridView>(Resource.Id.shiftsListView);

            var layout = gridView.LayoutParameters;
            var singleItemHeith = (int)Resources.GetDimension(Resource.Dimension.shifts_repeats_every_grid_item_height);
            // Two shifts per row: 3 shifts give ceil(1.5) = 2 rows, so twice the item height.
            layout.Height = (int)(Math.Ceiling(ViewModel.SortingTaskRepeatEveryViewModel.ShiftsList.Count / 2.0) * (singleItemHeith)); // div by 2 -> two elements in a row
            gridView.LayoutParameters = layout;
        }

        /// <summary>
        /// The scroll view is looked up again on every click. The cast requires the hosting context
        /// to be an MvxAppCompatActivity and throws otherwise. Posting to the scroll view queues
        /// the scroll behind the work already waiting on the UI thread, so it runs after the
        /// click's layout change and reaches the new bottom.
        /// </summary>
        private void CheckBoxClick(object sender, EventArgs e)
        {
            _scrollView = _rootView.FindViewById<ScrollView>(Resource.Id.scroll);
            ((MvxAppCompatActivity)Context).RunOnUiThread(() =>
            {
                _scrollView.Post(new Java.Lang.Runnable(AdjustScrollView));
            });

        }

        private void AdjustScrollView()
        {
            _scrollView.FullScroll(FocusSearchDirection.Down);
        }

        /// <summary>
        /// Detaches the handlers added in OnCreateView so the check boxes stop calling into this
        /// fragment once its view is gone.
        /// </summary>
        public override void OnDestroyView()
        {          
            _repeatesForCheckBox.Click -= CheckBoxClick;
            _repeatesEveryCheckBox.Click -= CheckBoxClick;
            base.OnDestroyView();
        }

        /// <summary>
        /// Does nothing for a null view, such as when a lookup by id found no matching view.
        /// </summary>
        private void Focus(View view)
        {
            view?.RequestFocus();
        }
    }
}
