/*
 * Hosts one card at a time in card_fragment_layout and lets the user step through the view model's
 * cards by swiping the toolbar. OnCreateView inflates and binds the layout and shows the card for
 * the current CardVm. It then seeds the view model's orientation so the bound Orientation property
 * lays out the toolbar, margins, action bar and drawer. The swipe listener is attached in OnResume
 * and detached in OnPause and OnDestroyView. Each swipe picks the neighbouring index, runs
 * SetFrame with a slide animation and awaits SetCardVm, while _ignore drops further swipes until
 * that finishes.
 */
using System;
using System.Linq.Expressions;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Cards;
using ObroMex.Core.ViewModels.Cards.BranchCard;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Core.ViewModels.Cards.GroupCard;
using ObroMex.Droid.CustomControls.Swipe;
using ObroMex.Droid.Utiles;
using ObroMex.Droid.Views.Frags.Cards.BranchCard;
using ObroMex.Droid.Views.Frags.Cards.CowCards;
using ObroMex.Droid.Views.Frags.Cards.GroupCard;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Cards
{
	/// <summary>
	/// Shown in content_frame of the main view model's screen and added to the back stack.
	/// </summary>
	[MvxFragmentPresentationAttribute(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true)]
	[Register("CardsPresenterView")]
	public class CardsPresenterView : BaseFragmentView<CardsPresenterViewModel>
	{
		ViewGroup _cardToolbar;
		ViewGroup _cardPlaceholder;
		ViewGroup _cardfragmentLayout;
		/// <summary>
		/// Set while a swipe's SetCardVm is awaited. Swipes arriving in the meantime are dropped.
		/// </summary>
		bool _ignore;

		private View _rootView;
		private SwipeTouchListener _swipeTouchListener;
		private CoreOrientation _orientation;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			_rootView = this.BindingInflate(Resource.Layout.fragment_card_presenter, null);
			_cardToolbar = _rootView.FindViewById<ViewGroup>(Resource.Id.card_toolbar);
			_cardPlaceholder = _rootView.FindViewById<ViewGroup>(Resource.Id.card_placeholder);
			_cardfragmentLayout = _rootView.FindViewById<ViewGroup>(Resource.Id.card_fragment_layout);

			AppThemeUtil.AddGradientBackGround(_rootView);

			BindViewModel();

			// SwipeDirection.Non sets no custom animations, so the first card appears without
			// sliding.
			SetFrame(SwipeDirection.Non);

            // Runs after BindViewModel so the binding carries the starting orientation into the
            // Orientation property, which applies the matching layout.
            ViewModel.Orientation = ViewsHelper.ConvertToCoreOrientation(Resources.Configuration.Orientation);

            return _rootView;
		}

        #region private methods

        /// <summary>
        /// Shows the card for ViewModel.CardVm in card_fragment_layout; direction only picks the
        /// animations, given as enter, exit, pop-enter and pop-exit. Left (next card) slides in
        /// from the right and out to the left, Right does the mirror, and Non uses none.
        /// </summary>
        void SetFrame(SwipeDirection direction)
        {
            var t = ChildFragmentManager.BeginTransaction();

            if (direction == SwipeDirection.Left)
            {
                t.SetCustomAnimations(Resource.Animation.slide_fade_in_r, Resource.Animation.slide_fade_out_l, Resource.Animation.slide_fade_in_l, Resource.Animation.slide_fade_out_r);
            }
            else if (direction == SwipeDirection.Right)
            {
                t.SetCustomAnimations(Resource.Animation.slide_fade_in_l, Resource.Animation.slide_fade_out_r, Resource.Animation.slide_fade_in_r, Resource.Animation.slide_fade_out_l);
            }

            // The same pattern repeats for each of the three card types. If the first child
            // fragment is already that view type, it gets the new view model and is put back in
            // place; otherwise a new fragment is created. A CardVm of any other type leaves the
            // transaction uncommitted and the frame unchanged.
            if (ViewModel.CardVm is CowCardViewModel)
            {
                if (!ChildFragmentManager.Fragments.IsNullOrEmpty())
                {
                    if (ChildFragmentManager.Fragments[0] is CowCardView cardView)
                    {
                        cardView.ViewModel = (CowCardViewModel)ViewModel.CardVm;
                        // CommitNowAllowingStateLoss runs the swap synchronously and does not
                        // throw if state was already saved. The change is then not part of that
                        // saved state.
                        t.Replace(Resource.Id.card_fragment_layout, cardView).CommitNowAllowingStateLoss();
                        return;
                    }
                }

                // For example, if a group card is showing and CardVm is now a cow card,
                // Fragments[0] is a GroupCardView, so the check above fails and a fresh
                // CowCardView replaces it.
                var fragment = Activator.CreateInstance(typeof(CowCardView)) as CowCardView;
                fragment.ViewModel = ViewModel.CardVm as CowCardViewModel;
                t.Replace(Resource.Id.card_fragment_layout, fragment).CommitNowAllowingStateLoss();
            }
            else if (ViewModel.CardVm is GroupCardViewModel)
            {
                if (!ChildFragmentManager.Fragments.IsNullOrEmpty())
                {
                    if (ChildFragmentManager.Fragments[0] is GroupCardView cardView)
                    {
                        cardView.ViewModel = (GroupCardViewModel)ViewModel.CardVm;
                        t.Replace(Resource.Id.card_fragment_layout, cardView).CommitNowAllowingStateLoss();
                        return;
                    }
                }

                var fragment = Activator.CreateInstance(typeof(GroupCardView)) as GroupCardView;
                fragment.ViewModel = ViewModel.CardVm as GroupCardViewModel;
                t.Replace(Resource.Id.card_fragment_layout, fragment).CommitNowAllowingStateLoss();
            }
            else if (ViewModel.CardVm is BranchCardViewModel)
            {
                if (!ChildFragmentManager.Fragments.IsNullOrEmpty())
                {
                    if (ChildFragmentManager.Fragments[0] is BranchCardView cardView)
                    {
                        cardView.ViewModel = (BranchCardViewModel)ViewModel.CardVm;
                        t.Replace(Resource.Id.card_fragment_layout, cardView).CommitNowAllowingStateLoss();
                        return;
                    }
                }

                var fragment = Activator.CreateInstance(typeof(BranchCardView)) as BranchCardView;
                fragment.ViewModel = ViewModel.CardVm as BranchCardViewModel;
                t.Replace(Resource.Id.card_fragment_layout, fragment).CommitNowAllowingStateLoss();
            }
        }

        void BindViewModel()
        {
            var set = this.CreateBindingSet<CardsPresenterView, CardsPresenterViewModel>();

            // Changes to the view model's Orientation flow into the Orientation property below.
            set.Bind(this).For(v => v.Orientation).To(vm => vm.Orientation);

            set.Apply();
        }

        public CoreOrientation Orientation
        {
            get => _orientation;
            // Each assignment reruns OnOrientationChanged, which uses the views found in
            // OnCreateView.
            set
            {
                _orientation = value;
                OnOrientationChanged();
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Attached only while resumed, so swipes are not handled while the fragment is paused.
            AddSwipeTouchListener();
        }

        public override void OnPause()
        {
            base.OnPause();

            RemoveSwipeTouchListener();
        }

        void AddSwipeTouchListener()
        {
            // Clearing first keeps a repeated resume from subscribing twice.
            RemoveSwipeTouchListener();

            // Without a toolbar there is nothing to swipe, so no listener is made.
            if (_cardToolbar == null)
                return;

            _swipeTouchListener = new SwipeTouchListener(Context);
            _swipeTouchListener.SwipeLeft += OnSwipeLeft;
            _swipeTouchListener.SwipeRight += OnSwipeRight;
            _cardToolbar.SetOnTouchListener(_swipeTouchListener);
        }

        /// <summary>
        /// Goes back one card. With CurrentIndex 0, prevIndex is -1 and nothing happens.
        /// </summary>
        private async void OnSwipeRight()
        {
            if (_ignore) return;

            var prevIndex = ViewModel.CurrentIndex - 1;
            if (prevIndex < 0)
                return;

            // Set before SetFrame and the await, so a swipe during the transition is dropped.
            _ignore = true;

            SetFrame(SwipeDirection.Right);
            await ViewModel.SetCardVm(prevIndex);

            _ignore = false;
        }

        /// <summary>
        /// Goes forward one card. With three NavAnimals and CurrentIndex 2, nextIndex is 3, which
        /// equals Count, so the swipe is ignored.
        /// </summary>
        private async void OnSwipeLeft()
        {
            if (_ignore) return;

            var nextIndex = ViewModel.CurrentIndex + 1;
            if (nextIndex == ViewModel.NavAnimals.Count)
                return;

            _ignore = true;

            SetFrame(SwipeDirection.Left);
            await ViewModel.SetCardVm(nextIndex);

            _ignore = false;
        }

        void RemoveSwipeTouchListener()
        {
            // Returns when nothing is attached, so the second of the OnPause and OnDestroyView
            // calls does nothing.
            if (_swipeTouchListener == null || _cardToolbar == null)
                return;

            // The handlers are unhooked and the listener detached before it is disposed and
            // cleared, so AddSwipeTouchListener always starts with a fresh listener.
            _swipeTouchListener.SwipeLeft -= OnSwipeLeft;
            _swipeTouchListener.SwipeRight -= OnSwipeRight;

            _cardToolbar.SetOnTouchListener(null);
            _swipeTouchListener.Dispose();
            _swipeTouchListener = null;
        }

        private void OnOrientationChanged()
        {
            // Portrait uses 10 and landscape 0. The value becomes the placeholder's right margin
            // and the left margin of the card layout and toolbar. Portrait therefore gives right
            // 10 on the placeholder and left 10 on the other two. Any other orientation leaves it
            // at 0 with visibility unchanged.
            int statusHeight = 0;

            switch (Orientation)
            {
                case CoreOrientation.Portrait:
                statusHeight = 10;
                // Portrait shows the toolbar and action bar and unlocks the drawer. Landscape
                // hides both bars and locks the drawer closed.
                _cardToolbar.Visibility = ViewStates.Visible;
                ParentActivity.SupportActionBar.Show();
                ParentActivity.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeUnlocked);
                break;

                case CoreOrientation.Landscape:
                statusHeight = 0;
                _cardToolbar.Visibility = ViewStates.Gone;
                ParentActivity.SupportActionBar.Hide();
                ParentActivity.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                break;
            }

            _cardPlaceholder.SetMargin(right: statusHeight);
            _cardfragmentLayout.SetMargin(left: statusHeight);
            _cardToolbar.SetMargin(left: statusHeight);
        }
        #endregion

        /// <summary>
        /// The listener is removed before base teardown, while _cardToolbar still refers to the
        /// view.
        /// </summary>
        public override void OnDestroyView()
        {
            RemoveSwipeTouchListener();
            base.OnDestroyView();
        }
    }
}
