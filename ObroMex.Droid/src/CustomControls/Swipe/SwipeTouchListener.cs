using System;
using Android.Content;
using Android.Views;

namespace ObroMex.Droid.CustomControls.Swipe
{
    /// <summary>
    /// Turns one touch (press to lift) into SwipeLeft, SwipeRight or Click. A mostly horizontal move
    /// of at least 50 dp is a swipe in its direction; a lift within 10 dp of the press is a click.
    /// </summary>
    public class SwipeTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        private const float SwipeDistanceDp = 50;
        private const float ClickSlopDp = 10;

        private readonly float _density;
        private float _downX;
        private float _downY;

        public event Action SwipeLeft;
        public event Action SwipeRight;
        public event Action Click;

        public SwipeTouchListener(Context context)
        {
            _density = context.Resources.DisplayMetrics.Density;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // The press is taken, so the rest of the touch comes here too.
                    _downX = e.RawX;
                    _downY = e.RawY;
                    return true;

                case MotionEventActions.Up:
                    var dx = e.RawX - _downX;
                    var dy = e.RawY - _downY;
                    if (Math.Abs(dx) >= SwipeDistanceDp * _density && Math.Abs(dx) > Math.Abs(dy))
                    {
                        // Moving the finger to the left is a left swipe.
                        var swipe = dx < 0 ? SwipeLeft : SwipeRight;
                        swipe?.Invoke();
                        return swipe != null;
                    }

                    if (Math.Abs(dx) <= ClickSlopDp * _density && Math.Abs(dy) <= ClickSlopDp * _density)
                    {
                        var click = Click;
                        click?.Invoke();
                        return click != null;
                    }

                    return false;
            }

            return false;
        }
    }
}
