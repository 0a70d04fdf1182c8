/*
 * Shows a cow's details in a swipe list that the view model can disable as a whole. DisabledView
 * is bound from the view model and enables or disables the root's views through TreeHelper,
 * waiting until the view exists. The swipe list and the parent activity's search bar keep each
 * other closed: opening a swipe control closes an open search bar, and opening search closes the
 * swipe. Both event subscriptions are added in OnCreateView and removed in OnDestroyView.
 */
using Android.OS;
using Android.Views;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Droid.CustomControls.Swipe;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.Cards.CowCards
{
    public class CowDetailsView : BaseFragmentView<CowDetailsViewModel>
    {
        View _rootView;
        SwipeLinearLayout _swipeList;

        bool _disabledView;

        public bool DisabledView
        {
            get => _disabledView;
            set
            {
                // Repeated values are ignored, so the view tree is walked only on a real change.
                if (_disabledView == value)
                {
                    return;
                }

                _disabledView = value;

                // A value set before the view exists is stored only; it is applied when the
                // view is later created.
                if (_rootView == null)
                {
                    return;
                }

                // The enable flag is the inverse: a true DisabledView disables the views.
                TreeHelper.EnableDisableViewGroup(_rootView as ViewGroup, !DisabledView);
            }
        }

        #region overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _rootView = this.BindingInflate(Resource.Layout.cow_details_view, null);
            _swipeList = _rootView.FindViewById<SwipeLinearLayout>(Resource.Id.lbSwipeList);
            _swipeList.ControlOpen += SwipeListOnControlOpen;
            ParentActivity.SearchOpen += ParentActivityOnSearchOpen;

            BindViewModel();

            // Applies a value stored before the view existed; only true needs handling here, since
            // a false value leaves the inflated views as they are.
            if (DisabledView)
            {
                TreeHelper.EnableDisableViewGroup(_rootView as ViewGroup, !DisabledView);
            }

            return _rootView;
        }

        #endregion
        
        #region bindings

        void BindViewModel()
        {
            var set = this.CreateBindingSet<CowDetailsView, CowDetailsViewModel>();
            set.Bind(this).For(v => v.DisabledView).To(vm => vm.DisabledView);
            set.Apply();
        }

        #endregion

        void SwipeListOnControlOpen(bool isOpen)
        {
            // Only opening a swipe control matters; closing one leaves the search bar alone.
            if (isOpen)
            {
                if (ParentActivity.IsSearchOpen)
                {
                    ParentActivity.CloseSearchBar();
                }
            }
        }

        #region methods

        void ParentActivityOnSearchOpen(bool isOpen)
        {
            if (isOpen)
            {
                Close();
            }
        }

        public void Close()
        {
            // Null-conditional because _swipeList is cleared in OnDestroyView.
            _swipeList?.CloseSwipe();
        }

        #endregion

        public override void OnDestroyView()
        {
            _swipeList.ControlOpen -= SwipeListOnControlOpen;
            ParentActivity.SearchOpen -= ParentActivityOnSearchOpen;
            // With _rootView cleared, DisabledView changes are only stored until the view is
            // created again.
            _rootView = null;
            _swipeList = null;
            base.OnDestroyView();
        }
    }
}
