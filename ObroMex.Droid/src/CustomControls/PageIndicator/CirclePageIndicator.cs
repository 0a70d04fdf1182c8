using System;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace ObroMex.Droid.CustomControls.PageIndicator
{
    /// <summary>
    /// A row of dots, one per page of its ViewPager, with the current page's dot filled. Without
    /// snap the filled dot follows the scroll; with snap it jumps when a page is selected. While
    /// enabled, a tap left or right of the centre moves one page.
    /// </summary>
    public class CirclePageIndicator : View, ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// Given in dp and scaled by screen density when drawn. For example, density 2 gives a 6px
        /// radius and 18px between dots.
        /// </summary>
        private const float RadiusDp = 3;

        private readonly Paint _pagePaint = new Paint { AntiAlias = true, Color = Color.LightGray };
        private readonly Paint _fillPaint = new Paint { AntiAlias = true, Color = Color.White };
        private ViewPager _viewPager;
        private int _currentPage;
        private int _snapPage;
        private float _pageOffset;
        private bool _snap;

        public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetViewPager(ViewPager viewPager)
        {
            // The same pager again would otherwise get a second listener.
            if (_viewPager == viewPager)
            {
                return;
            }
            _viewPager?.RemoveOnPageChangeListener(this);
            _viewPager = viewPager;
            _viewPager?.AddOnPageChangeListener(this);
            // A null pager gives page 0. Nothing is drawn, because the count is 0.
            _currentPage = _snapPage = viewPager?.CurrentItem ?? 0;
            Invalidate();
        }

        public void SetCurrentItem(int item)
        {
            // The fields are set at once, without waiting for the pager's callbacks, so the dot
            // moves immediately.
            _viewPager?.SetCurrentItem(item, true);
            _currentPage = _snapPage = item;
            _pageOffset = 0;
            Invalidate();
        }

        public void SetFillColor(Color color)
        {
            _fillPaint.Color = color;
            Invalidate();
        }

        public void SetSnap(bool snap)
        {
            _snap = snap;
            Invalidate();
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            // While scrolling, position is the left page and the offset (0 to 1) is how far the
            // next one has come in.
            _currentPage = position;
            _pageOffset = positionOffset;
            Invalidate();
        }

        public void OnPageSelected(int position)
        {
            _currentPage = _snapPage = position;
            _pageOffset = 0;
            Invalidate();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            var count = _viewPager?.Adapter?.Count ?? 0;
            // When disabled or when there are no pages, the touch is not consumed and passes to
            // other views.
            if (!Enabled || count == 0)
            {
                return false;
            }

            // Only the release moves a page. Returning true for the other events is what makes the
            // Up event arrive here.
            if (e.Action == MotionEventActions.Up)
            {
                // A tap on the left half goes back and a tap on the right half goes forward. A
                // page outside 0..count-1 is ignored.
                var page = e.X < Width / 2f ? _currentPage - 1 : _currentPage + 1;
                if (page >= 0 && page < count)
                {
                    SetCurrentItem(page);
                }
            }
            return true;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            var count = _viewPager?.Adapter?.Count ?? 0;
            if (count == 0)
            {
                return;
            }

            // Dots sit on the middle line, centred, three radii apart.
            var radius = RadiusDp * Resources.DisplayMetrics.Density;
            var spacing = radius * 3;
            // For example, width 100, count 3 and spacing 18 give left = (100 - 36) / 2 = 32, so
            // the dots sit at 32, 50 and 68.
            var left = (Width - (count - 1) * spacing) / 2f;
            var y = Height / 2f;
            for (var i = 0; i < count; i++)
            {
                canvas.DrawCircle(left + i * spacing, y, radius, _pagePaint);
            }

            // Without snap, page 1 with offset 0.5 puts the filled dot halfway between dots 1 and
            // 2.
            var filled = _snap ? _snapPage : _currentPage + _pageOffset;
            // Math.Min keeps the filled dot from moving past the last dot.
            canvas.DrawCircle(left + Math.Min(filled, count - 1) * spacing, y, radius, _fillPaint);
        }
    }
}
