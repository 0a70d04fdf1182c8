/*
 * A view that draws one filled off-white shape: a 3-pixel band along the bottom that rises in a
 * slope to the top-right corner. The color is resolved once in the constructor.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;

namespace ObroMex.Droid.CustomControls
{
    public class FooterView : View
    {
        private Color _color;
        public FooterView(Context context) : this(context, null)
        {
        }

        public FooterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _color = new Color(ContextCompat.GetColor(Context, Resource.Color.offWhite));
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // A new Paint is created on every draw.
            var paint = new Paint
            {
                Color = _color
            };
            paint.SetStyle(Paint.Style.Fill);

            Path path = new Path();
            // Example with Width 100 and Height 20: the points run (0,17), (83,17), (100,0),
            // (100,20), (0,20). The slope rises 17 pixels over 17, which is 45 degrees.
            path.MoveTo(0, Height - 3);
            path.LineTo(Width - Height + 3, Height - 3);
            path.LineTo(Width, 0);
            path.LineTo(Width, Height);
            path.LineTo(0, Height);
            path.MoveTo(0, Height - 3);  // start over on the same point where you began
            path.Close();
            canvas.DrawPath(path, paint);

        }
    }
}
