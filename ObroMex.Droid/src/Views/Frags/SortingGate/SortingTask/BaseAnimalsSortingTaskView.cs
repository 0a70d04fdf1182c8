/*
 * Shared base for sorting-task fragments that show a grid of animal ids. It binds a refresh flag
 * from the add-animals view model and, each time that flag becomes true, calls the subclass's
 * SetAnimalsLayout to resize the grid. The binding is applied in OnViewCreated, after the subclass
 * has inflated its root view.
 */
using Android.OS;
using Android.Views;
using ObroMex.Core.ViewModels.SortingGate.SortingTask;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.SortingGate.SortingTask
{
    public abstract class BaseAnimalsSortingTaskView : BaseFragmentView<BaseAnimalsSortingTaskViewModel>
    {
        protected MvxGridView AnimalsIdsGrid;
        private bool _needToRefreshAnimalItems;

        /// <summary>
        /// Called from the flag setter; implementations read their own root view and set
        /// AnimalsIdsGrid.
        /// </summary>
        protected abstract void SetAnimalsLayout();

        public bool NeedToRefreshAnimalItems
        {
            get => _needToRefreshAnimalItems;
            set
            {
                _needToRefreshAnimalItems = value;
                if (_needToRefreshAnimalItems)
                {
                    SetAnimalsLayout();
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar(true);
            // The binding is not applied here, before a subclass inflates its root view. A true flag
            // pushed at once would call SetAnimalsLayout while the subclass root is still null.
            return view;
        }

        /// <summary>
        /// Android calls this after OnCreateView returns, so the subclass root exists when the
        /// binding pushes its current flag value.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            BindViewModel();
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<BaseAnimalsSortingTaskView, BaseAnimalsSortingTaskViewModel>();
            set.Bind(this)
                .For(v => v.NeedToRefreshAnimalItems)
                .To(vm => vm.SortingTaskAddAnimalsViewModel.NeedToRefreshAnimalItems);
            set.Apply();
        }
    }
}
