/*
 * RecyclerView subclass that tracks which report row, if any, has its swipe open, so opening one
 * row closes the previous one. Rows call OpenSwipe and ControlClose, and callers outside use
 * CloseSwipe. StateChanged reports true on open and false on close. Scrolling closes the open row
 * once it moves partly off screen, and touch interception also passes through a gesture detector.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.Reports.Controls
{
    internal sealed class ReportMvxRecyclerView : MvxRecyclerView
    {
        private readonly GestureDetector mGestureDetector;
        public ReportRowViewHolder CurrentRowControl { get; set; }

        public ReportMvxRecyclerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            mGestureDetector = new GestureDetector(context, new CustomControls.Swipe.YScrollDetector());
            this.SetFadingEdgeLength(0);
        }

        public event System.EventHandler<bool> StateChanged;

        public void OpenSwipe(ReportRowViewHolder rowControl)
        {
            // Reopening the same row leaves it open. Only a different tracked row is closed.
            if (CurrentRowControl != null && CurrentRowControl != rowControl)
            {
                CurrentRowControl.CloseSwipe();
            }

            CurrentRowControl = rowControl;
            StateChanged?.Invoke(this, true);
        }

        /// <summary>
        /// Only clears the tracking. The argument is not compared with the current row, and no
        /// StateChanged is raised.
        /// </summary>
        public void ControlClose(ReportRowViewHolder rowControl)
        {
            CurrentRowControl = null;
        }

        public void CloseSwipe()
        {
            CurrentRowControl?.CloseSwipe();
            // StateChanged(false) fires even when no row was open.
            StateChanged?.Invoke(this, false);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Both must agree. Because && short-circuits, the detector only sees events the base
            // class would already intercept.
            return base.OnInterceptTouchEvent(ev) && mGestureDetector.OnTouchEvent(ev);
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);

            if (CurrentRowControl != null)
            {
                int[] locations = new int[2];
                CurrentRowControl.GetView().GetLocationOnScreen(locations);
                // locations[1] is the row's top on screen. For example, a row 200 px high is
                // closed once its top reaches 100 or less, or goes past this view's Height.
                var location = locations[1];

                //this check to see if an item is not completely visible on the screen
                if (location <= CurrentRowControl.GetView().Height / 2 || location > Height)
                {
                    CurrentRowControl.CloseSwipe();
                }
            }
        }
    }
}
