/*
 * Inflates event_range_view into itself and keeps references to a triangle marker and the
 * EventRangeControl bar inside it. TrianglePosition sets the marker's left margin in pixels. The
 * value is stored on every set but applied only when the marker exists and the value lies between
 * 30 and the current width. Width is 0 before layout, so the stored value is applied again on
 * attach and on every size change.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;

namespace ObroMex.Droid.CustomControls
{
    public class EventRangeView : LinearLayout
    {
        RelativeLayout _triangle;
        EventRangeControl _rangeControl;
        int _trianglePosition;

        public EventRangeView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public EventRangeView(Context context) : base(context)
        {
            Initialize();
        }

        public EventRangeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public EventRangeView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public EventRangeView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        void Initialize()
        {
            Inflate(Context, Resource.Layout.event_range_view, this); 
            _triangle = FindViewById<RelativeLayout>(Resource.Id.statistics_event_range_view_triangle);
            _rangeControl = FindViewById<EventRangeControl>(Resource.Id.staistics_event_range_view_control);
        }

        public int TrianglePosition
        {
            get => _trianglePosition;
            set
            {
                // The value is stored before the range check, so a value rejected now can still be
                // applied later once the view is wide enough.
                _trianglePosition = value;
                SetTrianglePosition();
            }
        }

        private void SetTrianglePosition()
        {
            // For example, with a width of 500, a value of 20 or 600 is ignored, while 250 becomes
            // a 250-pixel left margin.
            if (_triangle == null || _trianglePosition < 30 || _trianglePosition > Width)
            {
                return;
            }

            ((LayoutParams)_triangle.LayoutParameters).LeftMargin = TrianglePosition;
            // Changing the margin field alone does not start a new layout pass, so RequestLayout
            // is what actually moves the marker.
            _triangle.RequestLayout();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            SetTrianglePosition();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            SetTrianglePosition();
        }
    }
}
