/*
 * Reports a scroll as vertical when its Y distance is larger than its X distance; for example, X 5
 * and Y 12 return true.
 */
using System;
using Android.Views;

namespace ObroMex.Droid.CustomControls.Swipe
{

    public class YScrollDetector : GestureDetector.SimpleOnGestureListener
    {
        public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return Math.Abs(distanceY) > Math.Abs(distanceX);
        }
    }
}
