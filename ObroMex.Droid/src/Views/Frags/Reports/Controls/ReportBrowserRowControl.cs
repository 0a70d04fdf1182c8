/*
 * Shows one report folder row that reports its taps and, when the model has a favorite action, can
 * be swiped left to reveal an action panel for toggling the favorite. The view is inflated lazily
 * once binding runs, and a SwipeTouchListener is then attached whose events drive OpenSwipe,
 * CloseSwipe and the tap handler. The _isEdit flag records whether the panel is showing and
 * decides whether a tap toggles the favorite or runs the model's SelectedReportAction. Opening and
 * closing are also reported to an ancestor SwipeLinearLayout, found when the row is attached. The
 * touch listener is dropped on detach and attached again on reattach.
 */
using System;
using System.Linq.Expressions;
using Android.Content;
using Android.Runtime;
using Android.Util;

using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ObroMex.Core.Models.Reports;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.Swipe;
using ObroMex.Droid.Utiles;

using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using Object = Java.Lang.Object;

namespace ObroMex.Droid.Views.Frags.Reports.Controls
{
    public class ReportBrowserRowControl : MvxFrameControl, ISwipe
    {
        private ViewGroup _actionLayout;
        private ViewGroup _swipeLayout;
        private SwipeLinearLayout _parentLayout;
        private Animation _leftToRightAnimation;
        private Animation _rightToLeftAnimation;

        private Android.Support.V7.Widget.AppCompatImageView _btnCloseLayout;
        /// <summary>
        /// True only while the action panel is revealed; it guards OpenSwipe and CloseSwipe against
        /// repeating their animation.
        /// </summary>
        private bool _isEdit;
        private SwipeTouchListener _swipeTouchListener;
        private CustomTextView _favoritetextView;

        public ReportBrowserRowControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // DelayBind defers inflation until a data context exists, and the Content check keeps
            // a later rebinding from inflating the layout a second time.
            this.DelayBind(() =>
            {
                if (Content == null)
                {
                    CreateView();
                }
            });
        }

        public ReportHeaderModel ReportHeaderVm => DataContext as ReportHeaderModel;

        void CreateView()
        {
            _leftToRightAnimation = AnimationUtils.LoadAnimation(Context, Resource.Animation.to_left);
            _rightToLeftAnimation = AnimationUtils.LoadAnimation(Context, Resource.Animation.from_left);

            Content = AndroidBindingContext.BindingInflate(Resource.Layout.report_folder_row, this);

            _btnCloseLayout = FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.btnCloseLayout);
            _favoritetextView = FindViewById<CustomTextView>(Resource.Id.favoritetextView);

            _btnCloseLayout.Click += (s, e) => { CloseSwipe(); };

            _swipeLayout = FindViewById<ViewGroup>(Resource.Id.frameLayout);
            _actionLayout = FindViewById<ViewGroup>(Resource.Id.reportFolderActionLayout);
            _actionLayout.Click += FavoriteCheckBoxClick;

            // The panel starts hidden and only OpenSwipe makes it visible.
            _actionLayout.Visibility = ViewStates.Gone;
            // Bindings are applied before the HasFavoriteAction branch, and that branch reads
            // ReportHeaderVm directly, so the data context must already be a ReportHeaderModel
            // here.
            SetBinding();
            if (ReportHeaderVm.HasFavoriteAction)
            {
                AddSwipeTouchListener();
            }
            else
            {
                var favoriteImageView = FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.favoritesImageView);
                if (favoriteImageView != null)
                {
                    // Invisible rather than Gone keeps the icon's space so the row layout does not
                    // shift. The listener added below raises only Click, so _isEdit stays false
                    // and every tap runs SelectedReportAction.
                    favoriteImageView.Visibility = ViewStates.Invisible;
                    AddSwipeTouchNoActionListener();
                }
            }
        }

        private void AddSwipeTouchNoActionListener()
        {
            // Any earlier listener is unsubscribed and disposed first, so a row never holds two
            // listeners or double handlers.
            RemoveSwipeTouchNoActionListener();
            if (Content == null)
            {
                return;
            }

            _swipeTouchListener = new SwipeTouchListener(Context);
            _swipeTouchListener.Click += OnSwipeClick;
            SetOnTouchListener(_swipeTouchListener);
        }

        private void RemoveSwipeTouchNoActionListener()
        {
            if (_swipeTouchListener == null)
            {
                return;
            }

            _swipeTouchListener.Click -= OnSwipeClick;
            SetOnTouchListener(null);
            _swipeTouchListener.Dispose();
            _swipeTouchListener = null;
        }

        private void AddSwipeTouchListener()
        {
            // Removing first means repeated calls leave exactly one listener with one subscription
            // per event.
            RemoveSwipeTouchListener();
            if (Content == null)
            {
                return;
            }
            _swipeTouchListener = new SwipeTouchListener(Context);
            _swipeTouchListener.Click += OnSwipeClick;
            _swipeTouchListener.SwipeLeft += OnSwipeLeft;
            _swipeTouchListener.SwipeRight += OnSwipeLeftRight;
            SetOnTouchListener(_swipeTouchListener);
        }

        private void RemoveSwipeTouchListener()
        {
            if (_swipeTouchListener == null)
            {
                return;
            }

            _swipeTouchListener.Click -= OnSwipeClick;
            _swipeTouchListener.SwipeLeft -= OnSwipeLeft;
            _swipeTouchListener.SwipeRight -= OnSwipeLeftRight;
            SetOnTouchListener(null);
            _swipeTouchListener.Dispose();
            _swipeTouchListener = null;
        }

        private void SetBinding()
        {
            var set = this.CreateBindingSet<ReportBrowserRowControl, ReportHeaderModel>();
            // The binding is one-way, so the text changes when the model's IsFavorite changes,
            // formatted through IsFavoritReportConverter.
            set.Bind(_favoritetextView).For(v => v.Text).To(vm => vm.IsFavorite).Mode(MvxBindingMode.OneWay).WithConversion(Core.Converters.StaticConverters.IsFavoritReportConverter);
            set.Apply();
        }

        private void OnSwipeClick()
        {
            // While the panel is open a tap on the row toggles the favorite instead of opening the
            // report.
            if (_isEdit)
            {
                SetFavoirte();
            }
            else
            {
                ReportHeaderVm?.SelectedReportAction.Execute(ReportHeaderVm);
            }
        }

        private void OnSwipeLeftRight()
        {
            CloseSwipe();
        }

        private void OnSwipeLeft()
        {
            OpenSwipe();
        }

        private void FavoriteCheckBoxClick(object sender, EventArgs e)
        {
            SetFavoirte();
        }

        private void SetFavoirte()
        {
            // The panel is closed first, so the row is back in its normal state before the model
            // changes.
            CloseSwipe();

            if (ReportHeaderVm == null)
            {
                return;
            }

            // IsFavorite is flipped on the model before SetFavoriteAction runs, so the command
            // receives the new value and the bound text updates at once.
            ReportHeaderVm.IsFavorite = !ReportHeaderVm.IsFavorite;

            ReportHeaderVm.SetFavoriteAction.Execute(ReportHeaderVm);
        }

        private void OpenSwipe()
        {
            if (_isEdit)
            {
                return;
            }

            _isEdit = true;

            _actionLayout.Visibility = ViewStates.Visible;
            // The swipe layout slides with the from_left animation while the action panel becomes
            // visible beside it.
            _swipeLayout.StartAnimation(_rightToLeftAnimation);

            // The parent may be null when the row has no SwipeLinearLayout ancestor or is
            // detached, so opening still works locally.
            _parentLayout?.Open(this);

        }

        /// <summary>
        /// This method is public so the parent layout can close this row. The guard makes it a
        /// no-op when the row is already closed.
        /// </summary>
        public void CloseSwipe()
        {
            if (!_isEdit)
            {
                return;
            }

            _swipeLayout.StartAnimation(_leftToRightAnimation);
            _parentLayout?.CloseSwipe(this);

            _actionLayout.Visibility = ViewStates.Gone;
            _isEdit = false;

        }

        protected override void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            // Any change of visibility closes an open panel, so a row that is hidden and shown
            // again does not come back half open.
            CloseSwipe();
        }

        private void GetParent()
        {
            if (_parentLayout == null)
            {
                _parentLayout = TreeHelper.FindViewParent<SwipeLinearLayout>(this);
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            GetParent();
            // A listener is restored only if the view was already inflated and has none. The
            // choice of listener follows the same HasFavoriteAction rule as CreateView.
            if (Content != null && _swipeTouchListener == null && ReportHeaderVm != null)
            {
                if (ReportHeaderVm.HasFavoriteAction)
                {
                    AddSwipeTouchListener();
                }
                else if (FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.favoritesImageView) != null)
                {
                    AddSwipeTouchNoActionListener();
                }
            }
        }


        protected override void OnDetachedFromWindow()
        {
            // The row only detaches its listener here; OnAttachedToWindow creates it again on reattach.
            RemoveSwipeTouchListener();
            _parentLayout = null;

            base.OnDetachedFromWindow();
        }
    }
}
