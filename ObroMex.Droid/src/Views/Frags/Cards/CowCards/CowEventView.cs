/*
 * Shows a cow's event list, a timeline canvas drawn with SkiaSharp, and a floating button that
 * slides an action list open and closed. OnCreateView inflates the bound layout, caches the child
 * views, hides the list and button, hooks the paint handler and a one-shot layout listener, and
 * then binds five view properties to the view model. The setters driven by those bindings do the
 * work: toggling the action list runs a set of animations that re-anchor the button, and culling
 * mode shows, hides or removes the button. The parent activity's search event also hides the
 * button and closes the list.
 */
using System;
using Android.Animation;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Timeline.Wrappers;
using ObroMex.Core.ViewModels.Cards.CowCard;
using ObroMex.Droid.Helpers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using SkiaSharp.Views.Android;

namespace ObroMex.Droid.Views.Frags.Cards.CowCards
{
    /// <summary>
    /// The fragment is its own global layout listener. It is registered on the button's view tree
    /// observer and removes itself in its first callback.
    /// </summary>
    public class CowEventView : BaseFragmentView<CowEventViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private ViewGroup _actionListLayout;
        private MvxListView _eventActionList;
        private MvxRecyclerView _eventList;
        private FloatingActionButton _fab;
        /// <summary>
        /// The button's coordinator layout params, kept so that opening and closing can change the
        /// anchor and gravity and assign them back.
        /// </summary>
        private CoordinatorLayout.LayoutParams _lp;
        private MvxDialogFragment _currentDialog;
        private View _rootView;
        /// <summary>
        /// Gate for SetCullingMode, which does nothing while this is false.
        /// </summary>
        private bool _globalLayout;
        private SKCanvasView _canvasView;
        private bool _isCulled;
        private IDialogViewModel _currentDialogViewModel;
        private bool _openActionList;
        private TimelineWrapper _timeline;
        private bool _reloadData;

        /// <summary>
        /// Each assignment reapplies culling mode. Setting it to true removes the button and nulls
        /// the field, so later toggles of the action list are skipped for this view instance.
        /// </summary>
        public bool IsCulled
        {
            get => _isCulled;
            set
            {
                _isCulled = value;
                SetCullingMode();
            }
        }

        /// <summary>
        /// A non-null value dismisses any open dialog and shows a new one built from it, tagged
        /// with its ToString. A null value is only stored and leaves the current dialog open.
        /// </summary>
        public IDialogViewModel CurrentDialogViewModel
        {
            get => _currentDialogViewModel;
            set
            {
                _currentDialogViewModel = value;
                if (_currentDialogViewModel != null)
                {
                    _currentDialog?.Dismiss();
                    _currentDialog = ViewFactory.CreateaDialogView(_currentDialogViewModel);
                    _currentDialog?.Show(FragmentManager.BeginTransaction(), _currentDialog.ToString());
                }
            }
        }

        public bool OpenActionList
        {
            get => _openActionList;
            set
            {
                // Repeated binding updates with the same value return here, so they do not restart
                // the animations.
                if (_openActionList == value)
                {
                    return;
                }
                _openActionList = value;
                if (_openActionList)
                {
                    // Opening the action list closes the search bar. The search-open handler only
                    // forces IsActionListOpen back to false when search opens, so closing it here
                    // leaves the list open.
                    ParentActivity.CloseSearchBar();
                }
                UpDateActionListState();
            }
        }

        public TimelineWrapper Timeline
        {
            get => _timeline;

            set
            {
                _timeline = value;
                // A non-null timeline triggers a redraw, and OnPaintSurface reads it back. Null
                // keeps the old drawing until the next invalidation.
                if (_timeline != null)
                {
                    _canvasView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Every assignment, true or false, forces a full refresh. Detaching and reattaching the
        /// adapter and layout manager and clearing the recycled view pool drops cached view
        /// holders, so rows are recreated instead of reused. The canvas is redrawn as well.
        /// </summary>
        public bool ReloadData
        {
            get => _reloadData;
            set
            {
                _reloadData = value;
                if (_eventList != null)
                {
                    var adapter = _eventList.GetAdapter();
                    var layoutManager = _eventList.GetLayoutManager();
                    _eventList.SetAdapter(null);
                    _eventList.SetLayoutManager(null);
                    _eventList.SetAdapter(adapter);
                    _eventList.SetLayoutManager(layoutManager);
                    _eventList.GetRecycledViewPool().Clear();
                    adapter.NotifyDataSetChanged();
                }
                _canvasView?.Invalidate();
            }
        }

        /// <summary>
        /// Unhooks the two handlers added in OnCreateView so that the activity and the canvas no
        /// longer call into this destroyed view.
        /// </summary>
        public override void OnDestroyView()
        {
            _canvasView.PaintSurface -= OnPaintSurface;
            _eventActionList = null;
            _fab = null;
            _rootView = null;
            _actionListLayout = null;
            ParentActivity.SearchOpen -= SearchOpen;
            base.OnDestroyView();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Paired with the unsubscribe in OnDestroyView.
            ParentActivity.SearchOpen += SearchOpen;
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.frag_cow_event, null);
            _actionListLayout = _rootView.FindViewById<ViewGroup>(Resource.Id.eventsActionListLayout);
            _eventActionList = _rootView.FindViewById<MvxListView>(Resource.Id.eventActionList);
            _eventList = _rootView.FindViewById<MvxRecyclerView>(Resource.Id.event_list);
            if (_actionListLayout != null)
            {
                // Invisible rather than Gone keeps the list in layout, so its Top and Bottom are
                // measured when UpDateActionListState reads them as animation endpoints.
                _actionListLayout.Visibility = ViewStates.Invisible;
            }
            _fab = _rootView.FindViewById<FloatingActionButton>(Resource.Id.btnActionList);
            if (_fab != null)
            {
                // Starts gone. SetCullingMode or SearchOpen later shows it according to
                // ActionListButtonVisible.
                _fab.Visibility = ViewStates.Gone;
                _lp = (CoordinatorLayout.LayoutParams)_fab.LayoutParameters;
                if (_lp != null)
                {
                    // Bottom-end gravity matches the closed state set by CloseEventsList.
                    _lp.AnchorGravity = (int)(GravityFlags.Bottom | GravityFlags.End);
                }
                _globalLayout = true;
                _fab.ViewTreeObserver?.AddOnGlobalLayoutListener(this);
            }
            _canvasView = _rootView.FindViewById<SKCanvasView>(Resource.Id.timeline);
            if (_canvasView != null)
            {
                _canvasView.PaintSurface += OnPaintSurface;
            }
            // Raises the list and the button above their siblings so that they draw over the event
            // list and the canvas.
            _actionListLayout?.BringToFront();
            _fab?.BringToFront();
            // Bindings are applied last because the setters use the cached views when the initial
            // values are pushed.
            BindViewModel();
            return _rootView;
        }

        private void OnPaintSurface(object sender, SkiaSharp.Views.Android.SKPaintSurfaceEventArgs e)
        {
            if (Timeline != null)
            {
                TimelineHelper.Instance.PaintTimeline(e.Surface.Canvas, Timeline);
            }
        }

        /// <summary>
        /// Runs once. It removes itself, reassigns the stored params and, if the button is still
        /// gone, applies culling mode to show or remove it.
        /// </summary>
        public void OnGlobalLayout()
        {
            if (_fab == null)
            {
                return;
            }
            _fab.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
            _fab.LayoutParameters = _lp;
            _globalLayout = true;
            if (_fab.Visibility == ViewStates.Gone)
            {
                SetCullingMode();
            }
        }

        private void BindViewModel()
        {
            var bindingSet = this.CreateBindingSet<CowEventView, CowEventViewModel>();
            bindingSet.Bind(this).For(v => v.OpenActionList).To(vm => vm.IsActionListOpen);
            bindingSet.Bind(this).For(v => v.IsCulled).To(vm => vm.IsCulled);
            bindingSet.Bind(this).For(v => v.Timeline).To(vm => vm.Timeline);
            bindingSet.Bind(this).For(v => v.ReloadData).To(vm => vm.ReloadData);
            bindingSet.Bind(this).For(v => v.CurrentDialogViewModel).To(vm => vm.CurrentDialogViewModel);
            bindingSet.Apply();
        }

        /// <summary>
        /// Skipped when culled or when the button is gone. The list's current Top and Bottom are
        /// the endpoints. For example, with Top 400 and Bottom 1000, opening slides the list's
        /// TranslationY from 1000 to 400, and closing slides it from 400 to 1000.
        /// </summary>
        private void UpDateActionListState()
        {
            if (IsCulled || _fab == null)
            {
                return;
            }
            int topDimen = _actionListLayout.Top;
            int bottomDimen = _actionListLayout.Bottom;
            if (_openActionList)
            {
                OpenEventsList(topDimen, bottomDimen);
            }
            else
            {
                CloseEventsList(topDimen, bottomDimen);
            }
        }

        private void CloseEventsList(int top, int bottom)
        {
            // The canvas gets back its collapsed height plus one pixel. Opening sets it to 0.
            float canvasHeight = Resources.GetDimension(Resource.Dimension.eventCollapsedActionListSpace);
            ViewGroup.LayoutParams canvasLayoutParams = _canvasView.LayoutParameters;
            if (canvasLayoutParams != null)
            {
                canvasLayoutParams.Height = (int)canvasHeight + 1;
            }
            _canvasView.LayoutParameters = canvasLayoutParams;
            // Re-anchors the button to the bottom-end of the cow list layout.
            _lp.AnchorId = Resource.Id.eventCowListLayout;
            _lp.AnchorGravity = (int)(GravityFlags.Bottom | GravityFlags.End);
            _fab.LayoutParameters = _lp;
            var completeAnimation = new AnimatorSet();
            var upLayoutAnimation = ObjectAnimator.OfFloat(_actionListLayout, "TranslationY", top, bottom);
            upLayoutAnimation?.SetDuration(500);
            // The button slides from top - Bottom - Height to top. With top 400, button Bottom 200
            // and Height 56, it runs from 144 to 400 while rotating 0 to 135. The set ends with
            // its longest child, at 700 ms.
            var upFabAnimation = ObjectAnimator.OfFloat(_fab, "TranslationY", top - _fab.Bottom - _fab.Height, top);
            upFabAnimation?.SetDuration(700);
            var upFabRotationAnimation = ObjectAnimator.OfFloat(_fab, "Rotation", 0, 135);
            upFabRotationAnimation?.SetDuration(400);
            // The set starts only if all three animators were created. Otherwise no end handler
            // runs and IgnoreOpenActionList is not reset here.
            if (upLayoutAnimation != null && upFabAnimation != null && upFabRotationAnimation != null)
            {
                completeAnimation.PlayTogether(upLayoutAnimation, upFabAnimation, upFabRotationAnimation);
                completeAnimation.AnimationEnd += OnCloseListAnimationEnd;
                completeAnimation.Start();
            }
        }

        /// <summary>
        /// Unsubscribes, then empties the view model's action list. If the list view is already
        /// null, it returns before hiding the layout and before resetting IgnoreOpenActionList.
        /// </summary>
        private void OnCloseListAnimationEnd(object sender, EventArgs e)
        {
            var completeAnimation = sender as AnimatorSet;
            if (completeAnimation == null)
            {
                return;
            }
            completeAnimation.AnimationEnd -= OnCloseListAnimationEnd;
            ViewModel.EventActionList.Clear();
            if (_eventActionList == null)
            {
                return;
            }
            // Detaching the items source before hiding leaves the list with no rows until the next
            // open.
            _eventActionList.ItemsSource = null;
            _actionListLayout.Visibility = ViewStates.Invisible;
            ViewModel.IgnoreOpenActionList = false;
        }

        private void OpenEventsList(int top, int bottom)
        {
            // Opening collapses the canvas to zero height to give the list room.
            ViewGroup.LayoutParams canvasLayoutParams = _canvasView.LayoutParameters;
            if (canvasLayoutParams != null)
            {
                canvasLayoutParams.Height = 0;
            }
            _canvasView.LayoutParameters = canvasLayoutParams;
            // The layout is made visible before animating so that the slide can be seen.
            _actionListLayout.Visibility = ViewStates.Visible;
            _lp.AnchorId = Resource.Id.eventsActionListLayout;
            _lp.AnchorGravity = (int)(GravityFlags.Top | GravityFlags.End);
            // Resets the translation left over from closing, so the button starts from its new
            // top-end anchor on the list layout.
            _fab.TranslationY = 0;
            _fab.LayoutParameters = _lp;
            var completeAnimation = new AnimatorSet();
            var downLayoutAnimation = ObjectAnimator.OfFloat(_actionListLayout, "TranslationY", bottom, top);
            downLayoutAnimation?.SetDuration(500);
            // Moves the button from its own top to the list top, both offset by the top margin.
            // Rotation 135 to 0 reverses the close animation.
            var downFloatingButtonAnimation = ObjectAnimator.OfFloat(_fab, "TranslationY", _fab.Top - _lp.TopMargin, top - _lp.TopMargin);
            downFloatingButtonAnimation?.SetDuration(700);
            var downFloatingButtonRotationAnimation = ObjectAnimator.OfFloat(_fab, "Rotation", 135, 0);
            downFloatingButtonRotationAnimation?.SetDuration(400);
            if (downLayoutAnimation != null && downFloatingButtonAnimation != null && downFloatingButtonRotationAnimation != null)
            {
                completeAnimation.PlayTogether(downLayoutAnimation, downFloatingButtonAnimation, downFloatingButtonRotationAnimation);
                completeAnimation.AnimationEnd += OnOpenListAnimationEnd;
                completeAnimation.Start();
            }
        }

        /// <summary>
        /// Only unsubscribes and clears IgnoreOpenActionList, leaving the list contents in place.
        /// </summary>
        private void OnOpenListAnimationEnd(object sender, EventArgs e)
        {
            var completeAnimation = sender as AnimatorSet;
            if (completeAnimation == null)
            {
                return;
            }
            completeAnimation.AnimationEnd -= OnOpenListAnimationEnd;
            ViewModel.IgnoreOpenActionList = false;
        }

        public void SearchOpen(bool isOpen)
        {
            if (_fab != null)
            {
                // The button is hidden while search is open or when the view model says the button
                // should not show.
                _fab.Visibility = isOpen || !ViewModel.ActionListButtonVisible ? ViewStates.Gone : ViewStates.Visible;
            }
            if (isOpen)
            {
                // Opening search sets the view model's IsActionListOpen to false.
                ViewModel.IsActionListOpen = false;
            }
        }

        /// <summary>
        /// Does nothing if there is no button or the layout flag is not yet set.
        /// </summary>
        private void SetCullingMode()
        {
            if (_fab == null || !_globalLayout)
            {
                return;
            }
            // When culled, the button is removed from the root and the field is nulled, so later
            // calls return early. Otherwise its visibility follows ActionListButtonVisible.
            if (IsCulled)
            {
                (_rootView as ViewGroup)?.RemoveView(_fab);
                _fab = null;
            }
            else
            {
                _fab.Visibility = ViewModel.ActionListButtonVisible ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
