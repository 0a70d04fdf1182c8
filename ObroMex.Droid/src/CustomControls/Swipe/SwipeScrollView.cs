/*
 * Scroll view that takes touch events from its children only when the base ScrollView would
 * intercept and the gesture is mostly vertical, which leaves horizontal swipes to the rows.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace ObroMex.Droid.CustomControls.Swipe
{
    public sealed class SwipeScrollView : ScrollView
    {
        private GestureDetector mGestureDetector;

        public SwipeScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {

            mGestureDetector = new GestureDetector(context, new YScrollDetector());
            SetFadingEdgeLength(0);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // The gesture detector is consulted only when the base class already wants to
            // intercept.
            return base.OnInterceptTouchEvent(ev) && mGestureDetector.OnTouchEvent(ev);
        }
    }
}
