/*
 * Shows a report list whose action panel slides in and out under the control of the view model's
 * IsActionListOpen flag. The fragment sits in MainViewModel's content frame. Title, items and
 * current index are bound from the view model. When the flag changes, the setter closes the search
 * bar on open and runs one of two animator sets. Each set moves the panel and the floating button
 * together and rotates the button. Either animation's end clears ViewModel.IgnoreOpenActionList.
 * The end handlers are detached in OnDestroyView.
 */
using Android.Animation;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.AnimalList;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;

namespace ObroMex.Droid.Views.Frags.AnimalList
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: false, ViewModelType = typeof(AnimalListViewModel))]
    [Register("AnimalListView")]
    public class AnimalListView : BaseReportListFragment<AnimalListViewModel>
    {
        AnimatorSet _setAnimationClose;
        AnimatorSet _setAnimationOpen;
        
        ViewGroup _actionListLayout;
        MvxListView _actionList;
        bool _isActionListOpen;

        protected override int ResId => Resource.Layout.fragment_report_list_animal;

        public override void OnCreate(Bundle savedInstanceState)
        {
            // Set before the base call so the host treats this fragment as a contributor to the
            // options menu from the start.
            HasOptionsMenu = true;
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // CurrentRootView is read right after the base call, so these lookups depend on the
            // base having inflated the layout for ResId.
            _actionListLayout = CurrentRootView.FindViewById<ViewGroup>(Resource.Id.actionListLayout);
            // The panel starts hidden, and only OpenEventsList makes it visible; closing slides it
            // away but never sets it back to Gone.
            _actionListLayout.Visibility = ViewStates.Gone;

            _actionList = CurrentRootView.FindViewById<MvxListView>(Resource.Id.actionListview);
            _actionList.SetListViewHeightBasedOnChildren();

            // Binding comes after the fields are found because applying it can run the
            // IsActionListOpen setter, which uses _actionListLayout and CurrentFabBtn.
            BindViewModel();

            return CurrentRootView;
        }

        public override void OnDestroyView()
        {
            // Both sets are created lazily on the first close or open, so either may still be null
            // here.
            if (_setAnimationClose != null)
                _setAnimationClose.AnimationEnd -= EndAnimation;

            if (_setAnimationOpen != null)
                _setAnimationOpen.AnimationEnd -= EndAnimation;

            base.OnDestroyView();
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<AnimalListView, AnimalListViewModel>();
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            set.Bind(this).For(v => v.IsActionListOpen).To(vm => vm.IsActionListOpen);
            set.Bind(this).For(v => v.Items).To(vm => vm.Items);
            set.Bind(this).For(v => v.CurrentItemIndex).To(vm => vm.CurrentItemIndex);
            set.Apply();
        }

        public bool IsActionListOpen
        {
            get => _isActionListOpen;
            set
            {
                // Repeating the same value returns early, so a rebinding with an unchanged flag
                // never restarts an animation.
                if (_isActionListOpen == value)
                    return;

                _isActionListOpen = value;

                if (_isActionListOpen)
                    ParentActivity.CloseSearchBar();

                UpDateActionListState();
            }
        }

        private void UpDateActionListState()
        {
            // The root view's Top and Bottom are the two ends of the panel's travel.
            if (_isActionListOpen)
                OpenEventsList(CurrentRootView.Top, CurrentRootView.Bottom); // open events list
            else
                CloseEventsList(CurrentRootView.Top, CurrentRootView.Bottom); // close events list
        }


        private void CloseEventsList(int top, int bottom)
        {
            //set FAB button in right bottom corner
            CoordinatorLayout.LayoutParams param = (CoordinatorLayout.LayoutParams)CurrentFabBtn.LayoutParameters;
            param.AnchorGravity = (int)(GravityFlags.End | GravityFlags.Bottom);
            CurrentFabBtn.LayoutParameters = param;
            param.AnchorId = 2131231215;

            //cloase event in animation
            _setAnimationClose = new AnimatorSet();
            // For example, with top 0 and bottom 1200, TranslationY goes from 0 to 1200 in 300 ms,
            // pushing the panel down by the root's height.
            var animBottom = ObjectAnimator.OfFloat(_actionListLayout, "TranslationY", top, bottom);
            animBottom.SetDuration(300);
            var animFab = ObjectAnimator.OfFloat(CurrentFabBtn, "TranslationY", _actionListLayout.Top, top);
            animFab.SetDuration(300);
            // Closing turns the button from 0 to 135 degrees, and opening turns it back from 135
            // to 0, so the two angles mark the closed and open icon states.
            var animRotation = ObjectAnimator.OfFloat(CurrentFabBtn, "Rotation", 0f, 135f);
            animRotation.SetDuration(300);
            _setAnimationClose.PlayTogether(animBottom, animFab, animRotation);
            _setAnimationClose.AnimationEnd -= EndAnimation;
            _setAnimationClose.AnimationEnd += EndAnimation;
            _setAnimationClose.Start();
        }

        /// <summary>
        /// Shared by both animator sets, so either the open or the close finishing lets the view
        /// model stop ignoring open requests.
        /// </summary>
        public void EndAnimation(object s, object o)
        {
            ViewModel.IgnoreOpenActionList = false;
        }

        private void OpenEventsList(int top, int bottom)
        {
            // Must be visible before the slide starts, since the panel begins as Gone.
            _actionListLayout.Visibility = ViewStates.Visible;
            //set fab button in right top corner
            CoordinatorLayout.LayoutParams param = (CoordinatorLayout.LayoutParams)CurrentFabBtn.LayoutParameters;
            param.AnchorGravity = (int)(GravityFlags.End | GravityFlags.Top);
            param.AnchorId = Resource.Id.actionListview;
            CurrentFabBtn.LayoutParameters = param;
            // Clears the offset left by a close animation so the button starts from its new anchor
            // at the list's top end.
            CurrentFabBtn.TranslationY = 0; // reset state
            //open event in animation
            _setAnimationOpen = new AnimatorSet();
            var animBottom = ObjectAnimator.OfFloat(_actionListLayout, "TranslationY", bottom, top);
            animBottom.SetDuration(650);
            animBottom.SetInterpolator(new AccelerateDecelerateInterpolator());
            // With Top 500, TopMargin 16 and top 0, the button moves from 484 to -16, so the
            // margin is cancelled at both ends.
            var animFab = ObjectAnimator.OfFloat(CurrentFabBtn, "TranslationY", CurrentFabBtn.Top - param.TopMargin, top - param.TopMargin);
            animFab.SetDuration(650);
            animFab.SetInterpolator(new AccelerateDecelerateInterpolator());
            animFab.StartDelay = 5;
            var animRotation = ObjectAnimator.OfFloat(CurrentFabBtn, "Rotation", 135f, 0f);
            // At 800 ms the rotation outlasts the 650 ms slides, so the icon is still turning
            // briefly after the panel stops.
            animRotation.SetDuration(800);
            animRotation.StartDelay = 5;
            //Action list open
            _setAnimationOpen.PlayTogether(animBottom, animFab, animRotation);
            _setAnimationOpen.AnimationEnd -= EndAnimation;
            _setAnimationOpen.AnimationEnd += EndAnimation;
            _setAnimationOpen.Start();
        }
    }
}
