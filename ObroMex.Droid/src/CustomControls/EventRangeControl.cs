/*
 * Draws a horizontal bar split into coloured bands that run from green to red, with each band's
 * right edge given as a fraction of the view width. SetPaintData clamps the fractions into 0..1.
 * It then turns each one into a start/end pair and a Paint, starting each band where the previous
 * one ended. OnDraw scales those pairs by the canvas width. Setting Positions rebuilds the pairs
 * and redraws.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;
using System.Collections.Generic;
using System.Linq;

namespace ObroMex.Droid.CustomControls
{
    public class EventRangeControl : View
    {
        const int DefaultHeight = 30;
        const int DefaultWidth = 120;

        /// <summary>
        /// These are the default band end fractions, and each band covers a quarter of the width.
        /// Index i also picks _colors[i], so the list can hold at most four entries.
        /// </summary>
        List<double> _positions = new List<double>() { 0.25, 0.5, 0.75, 1 };
        List<PaintData> _paintsData;
        Color[] _colors = new Color[] { Color.Green, Color.Yellow, Color.Orange, Color.Red };

        public EventRangeControl(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
            Initialize();
        }

        public EventRangeControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Paint data is rebuilt from a new list here before the redraw, so the bands use the new
        /// positions.
        /// </summary>
        public List<double> Positions
        {
            get => _positions;
            set
            {
                _positions = value;
                SetPaintData();
                Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            DrowRect(canvas);
        }


        /// <summary>
        /// The width is the size requested by the spec, but never less than 120, so a spec of 80
        /// gives 120 and a spec of 300 gives 300. The height is always 30, whatever
        /// heightMeasureSpec asks for.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int widthMode = MeasureSpec.GetSize(widthMeasureSpec);
            int width = widthMode < DefaultWidth ? DefaultWidth : widthMode;
            SetMeasuredDimension(width, DefaultHeight);
        }

        private void Initialize()
        {
            SetPaintData();
        }

        private void DrowRect(Canvas canvas)
        {          
            //Draw rect
            foreach (var data in _paintsData)
            {
                // Start and End are fractions. On a 400-pixel canvas the band from 0.25 to 0.5
                // fills x = 100 to 200 across the full height.
                var start = canvas.Width * data.Start;
                var end = canvas.Width * data.End;
                canvas.DrawRect(start, 0, end, canvas.Height, data.PaintColor);
            }
        }      

        /// <summary>
        /// Clamps in place, so the list handed to the Positions setter is itself changed. For
        /// example, 1.3 becomes 1 and -0.2 becomes 0.
        /// </summary>
        private void SetValidePositions()
        {
            for (int i = 0; i < Positions.Count; i++)
            {
                var pos = _positions[i];
                _positions[i] = Math.Max(0, Math.Min(pos, 1));
            }
        }

        private void SetPaintData()
        {
            SetValidePositions();
            _paintsData = new List<PaintData>();

            for (int i = 0; i < _positions.Count; i++)
            {
                var paintData = new PaintData();
                // The first band starts at 0 and each later band starts at the previous band's
                // end. With the defaults this gives 0–0.25, 0.25–0.5, 0.5–0.75 and 0.75–1.
                paintData.Start = i == 0 ? 0 : (float)_paintsData[i - 1].End;
                paintData.End = (float)_positions[i];

                var paint = new Paint { AntiAlias = true, Color = _colors[i] };
                paint.SetStyle(Paint.Style.FillAndStroke);
                paintData.PaintColor = paint;

                _paintsData.Add(paintData);
            }
        }

        class PaintData
        {
            public float Start { get; set; }
            public float End { get; set; }
            public Paint PaintColor { get; set; }
        }
    }
}
