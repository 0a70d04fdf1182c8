/*
 * Binds one report row in a RecyclerView, where a tap navigates to the report and, when the row is
 * editable, a left swipe reveals an action panel and a right swipe hides it. A single
 * SwipeTouchListener is created in EnsureTouchListener. Its Click always leads to NavigateTo,
 * while the IsEditable setter adds or removes the swipe handlers on that listener. Opening and
 * closing are reported to the ancestor ReportMvxRecyclerView, found on attach, and both do nothing
 * without it. On each attach the listener and close-button handler are set up again, and a
 * Syncfusion linear gauge is redrawn from the row's breeding window data. Detaching tears them
 * down again.
 */
using Android.Graphics;
using Android.Views.Animations;
using Android.Views;
using Android.Widget;
using Com.Syncfusion.Gauges.SfLinearGauge;
using ObroMex.Core.ViewModels.Reports;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.Swipe;
using ObroMex.Droid.Utiles;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using System;
using Android.Support.V7.Widget;
using Object = Java.Lang.Object;
using System.Linq.Expressions;
using Android.Runtime;

namespace ObroMex.Droid.Views.Frags.Reports.Controls
{
    public class ReportRowViewHolder : MvxRecyclerViewHolder
    {
        private ViewGroup _reportDetailsLayout;
        private SfLinearGauge _sfLinearGauge;
        private CustomTextView _bagde;
        private Animation _leftToRightAnimation;
        private Animation _rightToLeftAnimation;

        private ViewGroup _reportActionLayout;
        private ReportMvxRecyclerView _parentList;
        private AppCompatImageView _btnCloseLayout;
        private SwipeTouchListener _touchListener;
        /// <summary>
        /// True while the action panel is shown. NavigateTo ignores taps while it is set.
        /// </summary>
        private bool _isEdit;
        private ImageView _imageList;
        private readonly ViewGroup _itemView;
        /// <summary>
        /// Backing field for IsEditable. It starts false, so swipes stay off until a binding or a
        /// missing view model turns them on.
        /// </summary>
        private bool _isEditable;
        public ReportRowViewModel ReportRowVm => DataContext as ReportRowViewModel;
        public ViewGroup GetView()
        {
            return _itemView;
        }
        public ReportRowViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _itemView = itemView as ViewGroup;
            // CreateView runs once a data context is available, because it reads ReportRowVm.
            this.DelayBind(CreateView);
        }

        public void CreateView()
        {
            _leftToRightAnimation = AnimationUtils.LoadAnimation(_itemView.Context, Resource.Animation.to_left);
            _rightToLeftAnimation = AnimationUtils.LoadAnimation(_itemView.Context, Resource.Animation.from_left);

            _reportDetailsLayout = _itemView.FindViewById<ViewGroup>(Resource.Id.reportDetailsLayout);

            _sfLinearGauge = _itemView.FindViewById<SfLinearGauge>(Resource.Id.sfLinearGauge);
            _bagde = _itemView.FindViewById<CustomTextView>(Resource.Id.badge);

            _btnCloseLayout = _itemView.FindViewById<AppCompatImageView>(Resource.Id.btnCloseLayout);

            _reportActionLayout = _itemView.FindViewById<ViewGroup>(Resource.Id.reportActionLayout);
            _imageList = _itemView.FindViewById<ImageView>(Resource.Id.imageList);

            _btnCloseLayout.Click += BtnCloseLayoutClick;

            _reportActionLayout.Visibility = ViewStates.Gone;

            // The listener must exist before IsEditable is bound, because the setter's
            // AddSwipeTouchListener returns early when there is no listener.
            EnsureTouchListener();

            if (ReportRowVm == null)
            {
                // Without a view model the row is made editable and no bindings are created.
                IsEditable = true;
                return;
            }

            this.CreateBindingSet<ReportRowViewHolder, ReportRowViewModel>()
                .Bind(this).For(v => v.IsEditable)
                .To(vm => vm.IsEditable).Apply();

            this.CreateBindingSet<ReportRowViewHolder, ReportRowViewModel>().Bind(this)
                .For(v => v.BadgeColor)
                .To(vm => vm.Badge.BadgeColor).Apply();
        }

        private void InitBreedingWindow()
        {
            // Nothing is drawn unless the view model has both a BreedingWindow and
            // HasBreedingWindow set.
            if (ReportRowVm?.BreedingWindow == null || !ReportRowVm.HasBreedingWindow)
            {
                return;
            }

            SfLinearGauge sfLinearGauge = _sfLinearGauge;

            // Scales and annotations are cleared first because this runs on every attach, and
            // recycled rows would otherwise stack gauges.
            sfLinearGauge.Scales.Clear();
            sfLinearGauge.Annotations.Clear();
            sfLinearGauge.SetOrientation(SfLinearGauge.Orientation.Horizontal);
            var scale = new LinearScale();
            scale.ScaleDirection = LinearScaleDirection.LeftToRight;
            scale.ShowTicks = false;
            scale.ShowLabels = false;
            // With a transparent bar and no ticks or labels, only the colored range bands and the
            // marker are visible. For example, Minimum 0 and Maximum 21 with a range from 5 to 10
            // paints one band over that part of the bar.
            scale.ScaleBarColor = (int)Color.Transparent;
            scale.Minimum = ReportRowVm?.BreedingWindow?.MinValue ?? 0;
            scale.Maximum = ReportRowVm?.BreedingWindow?.MaxValue ?? 0;
            scale.Interval = 1;
            scale.Offset = -10;

            if (ReportRowVm?.BreedingWindow?.Ranges != null)
            {
                for (int i = 0; i < ReportRowVm.BreedingWindow.Ranges.Count; i++)
                {
                    var range = ReportRowVm.BreedingWindow.Ranges[i];
                    LinearRange linearRanges = new LinearRange();
                    // Each band has the same fixed thickness at both ends, so the bar is drawn as
                    // flat stripes.
                    linearRanges.StartWidth = 15;
                    linearRanges.EndWidth = 15;
                    linearRanges.StartValue = range.StartValue;
                    linearRanges.EndValue = range.EndValue;
                    linearRanges.Color = (int)AppThemeUtil.GetAppColor(range.Color);
                    scale.Ranges.Add(linearRanges);
                }
            }


            sfLinearGauge.Scales.Add(scale);
            // The marker is added only when the current value is known. It is placed at that value
            // on the scale, for example at 7 on a 0 to 21 scale.
            if (ReportRowVm?.BreedingWindow?.CurrentValue != null)
            {
                ImageView imageView = new ImageView(sfLinearGauge.Context);
                imageView.SetImageDrawable((AppThemeUtil.GetIcon(sfLinearGauge.Context, "triangle_background")));
                imageView.LayoutParameters = new ViewGroup.LayoutParams(40, 40);
                imageView.SetColorFilter(AppThemeUtil.GetAppColor("#FFFFFF"));
                var annotation = new LinearGaugeAnnotation()
                {
                    ScaleValue = ReportRowVm.BreedingWindow.CurrentValue.Value,
                    HorizontalViewAlignment = ViewAlignment.Far,
                    View = imageView
                };
                // Only the vertical margin is changed, and the horizontal margin is kept.
                annotation.ViewMargin = new PointF(annotation.ViewMargin.X, 15);

                sfLinearGauge.Annotations.Add(annotation);
            }

            // The gauge is redrawn after scales and annotations have been replaced.
            sfLinearGauge.RefreshGauge();
        }

        private void BtnCloseLayoutClick(object sender, EventArgs e)
        {
            CloseSwipe();
        }

        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                // Each assignment, including one from the binding, applies the state at once by
                // showing or hiding the list icon and toggling the swipe handlers.
                _isEditable = value;
                SetIsEditable();
            }
        }

        string _badgeColor;
        public string BadgeColor
        {
            get => _badgeColor;
            set
            {
                _badgeColor = value;

                // The value is stored even when the badge view or color is missing, but it is only
                // painted when both exist.
                if (_bagde == null || _badgeColor == null)
                {
                    return;
                }
                AppThemeUtil.SetBackgroundColor(_bagde, _badgeColor);
            }
        }


        private void SetIsEditable()
        {
            if (IsEditable)
            {
                _imageList.Visibility = ViewStates.Visible;
                AddSwipeTouchListener();
            }
            else
            {
                _imageList.Visibility = ViewStates.Gone;
                RemoveSwipeTouchListener();
            }
        }


        private void OpenSwipe()
        {
            // Swiping before the parent list is found, that is before attach, does nothing.
            if (_isEdit || _parentList == null)
            {
                return;
            }

            _isEdit = true;

            _reportActionLayout.Visibility = ViewStates.Visible;
            _reportDetailsLayout.StartAnimation(_rightToLeftAnimation);

            // The parent list is told which row opened.
            _parentList.OpenSwipe(this);

        }

        public void CloseSwipe()
        {
            if (!_isEdit || _parentList == null)
            {
                return;
            }

            _reportDetailsLayout.StartAnimation(_leftToRightAnimation);
            // The parent is notified before the panel is hidden and the flag is cleared.
            _parentList.ControlClose(this);
            _reportActionLayout.Visibility = ViewStates.Gone;
            _isEdit = false;
        }

        private void GetParent()
        {
            if (_parentList == null)
            {
                _parentList = TreeHelper.FindViewParent<ReportMvxRecyclerView>(_itemView);
            }
        }


        private void EnsureTouchListener()
        {
            // Any previous listener is unsubscribed and detached so its handlers do not fire
            // alongside the new one.
            if (_touchListener != null)
            {
                RemoveAllTouchListener();
            }

            _touchListener = new SwipeTouchListener(_itemView.Context);
            _touchListener.Click += NavigateTo;
            // Swipe handlers are added or left off according to the current IsEditable value,
            // which is why this runs after the new listener is assigned.
            SetIsEditable();
            _itemView.SetOnTouchListener(_touchListener);
        }

        private void AddSwipeTouchListener()
        {
            if (_touchListener == null)
            {
                return;
            }


            // These handlers are not removed first, so this relies on SetIsEditable and
            // EnsureTouchListener being the only callers.
            _touchListener.SwipeLeft += OpenSwipe;
            _touchListener.SwipeRight += CloseSwipe;


        }

        private void RemoveSwipeTouchListener()
        {
            if (_touchListener == null)
            {
                return;
            }

            _touchListener.SwipeLeft -= OpenSwipe;
            _touchListener.SwipeRight -= CloseSwipe;
        }

        private void RemoveAllTouchListener()
        {
            if (_touchListener == null)
            {

                return;
            }

            _touchListener.Click -= NavigateTo;
            _touchListener.SwipeLeft -= OpenSwipe;
            _touchListener.SwipeRight -= CloseSwipe;

            _touchListener = null;
            _itemView.SetOnTouchListener(null);
        }

        public override void OnDetachedFromWindow()
        {
            // CloseSwipe runs before _parentList is cleared, because it needs the parent to report
            // the close.
            CloseSwipe();
            RemoveAllTouchListener();
            _parentList = null;
            if (_btnCloseLayout != null)
            {
                _btnCloseLayout.Click -= BtnCloseLayoutClick;
            }
            base.OnDetachedFromWindow();

        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            GetParent();
            EnsureTouchListener();

            InitBreedingWindow();

            if (_btnCloseLayout != null)
            {
                // Unsubscribing before subscribing keeps exactly one handler, since CreateView has
                // already attached one when the holder is first bound.
                _btnCloseLayout.Click -= BtnCloseLayoutClick;
                _btnCloseLayout.Click += BtnCloseLayoutClick;
            }
        }

        private void NavigateTo()
        {
            if (!_isEdit && ReportRowVm != null)
            {
                ReportRowVm.NavigateTo();
            }
        }
    }


}
