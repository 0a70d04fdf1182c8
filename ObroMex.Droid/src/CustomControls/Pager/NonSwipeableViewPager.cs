using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace ObroMex.Droid.CustomControls.Pager
{
    /// <summary>
    /// ViewPager whose swiping can be turned off: with PagingEnabled false it ignores touches, so
    /// pages change only through SetCurrentItem.
    /// </summary>
    public class NonSwipeableViewPager : ViewPager
    {
        public NonSwipeableViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool PagingEnabled { get; set; } = true;

        public override bool OnTouchEvent(MotionEvent e) => PagingEnabled && base.OnTouchEvent(e);

        public override bool OnInterceptTouchEvent(MotionEvent ev) => PagingEnabled && base.OnInterceptTouchEvent(ev);
    }
}
