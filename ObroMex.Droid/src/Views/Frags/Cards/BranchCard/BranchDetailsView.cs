/*
 * Shows branch details inside a swipe layout and keeps the swipe control and the parent's search
 * bar from being open together. Opening the search bar closes the swipe, and opening the swipe
 * closes an open search bar. DisabledView from the view model turns the whole view tree on or off.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.Cards.BranchCard;
using ObroMex.Droid.CustomControls.Swipe;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace ObroMex.Droid.Views.Frags.Cards.BranchCard
{
    public class BranchDetailsView : BaseFragmentView<BranchDetailsViewModel>
    {
        View _rootView;
        bool _disabledView;

        SwipeLinearLayout _swipeList;

        public bool ResetView { get; set; }
        public bool DisabledView
        {
            get { return _disabledView; }
            set
            {
                // Before the view exists, SetDisabledView returns early; the binding is applied
                // after _rootView is assigned, so the bound value still reaches the tree.
                _disabledView = value;
                SetDisabledView();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.fragment_branch_details, null);
            // Subscribed on every view creation and removed in OnDestroyView.
            ParentActivity.SearchOpen += ParentActivityOnSearchOpen;

            _swipeList = _rootView.FindViewById<SwipeLinearLayout>(Resource.Id.swipeList);
            // close search bar when the swipe control opens
            _swipeList.ControlOpen += SwipeListOnControlOpen;

            BindViewModel();

            return _rootView;
        }

        public override void OnDestroyView()
        {
            ParentActivity.SearchOpen -= ParentActivityOnSearchOpen;
            base.OnDestroyView();
        }

        public void Close()
        {
            // Safe to call before OnCreateView, when _swipeList is still null.
            _swipeList?.CloseSwipe();
        }

        private void SetDisabledView()
        {
            if (_rootView == null)
                return;

            TreeHelper.EnableDisableViewGroup(_rootView as ViewGroup, !DisabledView);
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<BranchDetailsView, BranchDetailsViewModel>();
            set.Bind(this).For(v => v.DisabledView).To(vm => vm.DisabledView);
            // ResetView is a plain auto-property, so this binding only stores the value.
            set.Bind(this).For(v => v.ResetView).To(vm => vm.ResetView);
            set.Apply();
        }

        //close swipe control when ocenn search bar on other controls
        private void ParentActivityOnSearchOpen(bool isOpen)
        {
            if (isOpen)
                Close();
        }

        private void SwipeListOnControlOpen(bool isOpen)
        {
            // Only closes the search bar when one is actually open, so opening the swipe alone
            // causes no extra call.
            if (isOpen && ParentActivity.IsSearchOpen)
                ParentActivity.CloseSearchBar();
        }
    }
}
