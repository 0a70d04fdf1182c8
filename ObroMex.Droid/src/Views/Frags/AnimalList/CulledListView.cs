/*
 * Defines two list screens, CulledListView and BranchListView, both shown in the main content
 * frame on top of BaseReportListFragment. Each one supplies only its layout through ResId and
 * calls the base OnCreateView. It then binds Title, Items and CurrentItemIndex from its view model
 * onto the inherited properties and returns the base class's CurrentRootView. Neither attribute
 * sets addToBackStack.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.AnimalList;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.AnimalList
{
    [MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.content_frame)]
    [Register("CulledListView")]
    public class CulledListView : BaseReportListFragment<CulledListViewModel>
    {
        /// <summary>
        /// Layout resource this fragment gives the base class through the ResId override.
        /// </summary>
        protected override int ResId => Resource.Layout.compliance_culled_list;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Binding comes after the base call, and the root view it produced is returned below.
            BindViewModel();

            return CurrentRootView;
        }

        private void BindViewModel()
        {
            // Binds the view model's title, items and selected index to the matching inherited
            // fragment properties.
            var bindingSet = this.CreateBindingSet<CulledListView, CulledListViewModel>();

            bindingSet.Bind(this).For(v => v.Title).To(vm => vm.Title);
            bindingSet.Bind(this).For(v => v.Items).To(vm => vm.Items);
            bindingSet.Bind(this).For(v => v.CurrentItemIndex).To(vm => vm.CurrentItemIndex);

            bindingSet.Apply();
        }
    }

    [MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.content_frame)]
    [Register("BranchListView")]
    public class BranchListView : BaseReportListFragment<BranchListViewModel>
    {
        /// <summary>
        /// Branch list layout supplied to the base class; all other behaviour mirrors the culled
        /// list.
        /// </summary>
        protected override int ResId => Resource.Layout.compliance_branch_list;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            BindViewModel();

            return CurrentRootView;
        }

        private void BindViewModel()
        {
            // Binds the same three properties as the culled list, from BranchListViewModel.
            var bindingSet = this.CreateBindingSet<BranchListView, BranchListViewModel>();

            bindingSet.Bind(this).For(v => v.Title).To(vm => vm.Title);
            bindingSet.Bind(this).For(v => v.Items).To(vm => vm.Items);
            bindingSet.Bind(this).For(v => v.CurrentItemIndex).To(vm => vm.CurrentItemIndex);

            bindingSet.Apply();
        }
    }
}
