/*
 * Touch listener that raises SwipeClose when a finger moves more than 150 pixels to the right of
 * where it went down. For example, a touch down at 100 and a move to 260 gives a difference of
 * 160, which fires the action and consumes the event. All other events are left unconsumed.
 */
using Android.Views;
using Java.Lang;

namespace ObroMex.Droid.CustomControls.Swipe
{
    public class InsideSwipeControlTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public System.Action SwipeClose;

        private float _lastTouchX;

        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _lastTouchX = e.RawX;
                    break;

                case MotionEventActions.Move:
                    if (e.RawX - _lastTouchX > 150 && e.RawX > _lastTouchX)
                    {
                        SwipeClose?.Invoke();
                        return true;
                    }
                    break;
            }
            return false;
        }
    }
}
