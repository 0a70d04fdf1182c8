/*
 * An image span that centers its drawable on the middle of the surrounding text rather than
 * sitting on the baseline. GetSize grows the line's font metrics so the drawable fits around that
 * center. Draw then moves the canvas so the drawable's middle meets the text's middle.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text.Style;
using Java.Lang;

namespace ObroMex.Droid.CustomControls
{
    public class VerticalImageSpan : ImageSpan
    {

        public VerticalImageSpan(Drawable drawable)
            : base(drawable)
        {
        }

        /// <summary>
        /// Returns Bounds.Right as the width, which equals the drawable's width when its bounds
        /// start at x 0.
        /// </summary>
        public override int GetSize(Paint paint, ICharSequence text, int start, int end, Paint.FontMetricsInt fm)
        {

            var d = Drawable.Bounds;

            if (fm != null)
            {

                var fmPaint = paint.GetFontMetricsInt();

                var fontHeight = fmPaint.Descent - fmPaint.Ascent;

                var drHeight = d.Bottom - d.Top;


                // With ascent -20 and descent 5, fontHeight is 25 and centerY is -8. A 40-pixel
                // drawable then gives ascent -28 and bottom 12.
                var centerY = fmPaint.Ascent + fontHeight / 2;


                fm.Ascent = centerY - drHeight / 2;
                fm.Top = fm.Ascent;

                fm.Bottom = centerY + drHeight / 2;
                fm.Descent = fm.Bottom;
            }
            return d.Right;
        }

        public override void Draw(Canvas canvas, ICharSequence text, int start, int end, float x,
        int top, int y, int bottom, Paint paint)
        {
            var b = Drawable;
            // Save and Restore keep the translation from affecting later drawing on the canvas.
            canvas.Save();

            var fmPaint = paint.GetFontMetricsInt();

            var fontHeight = fmPaint.Descent - fmPaint.Ascent;

            var drHeight = b.Bounds.Bottom - b.Bounds.Top;


            // y is the baseline. With y 100, descent 5 and fontHeight 25, centerY is 93. A
            // 40-pixel drawable gives transY 73.
            var centerY = y + fmPaint.Descent - fontHeight / 2;
            var transY = centerY - drHeight / 2;


            canvas.Translate(x, transY);

            b.Draw(canvas);
            canvas.Restore();
        }
    }
}
