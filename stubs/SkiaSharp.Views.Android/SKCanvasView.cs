// Stand-in for the 2D graphics library's Android canvas view (SkiaSharp.Views.Android): each paint (Invalidate, a
// layout that gives the view a size, Draw) hands the app a real SKSurface of the view's size (1x1 while the view has
// no size) through PaintSurface. Only the members ObroMex calls.
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace SkiaSharp.Views.Android
{
    public class SKCanvasView : View
    {
        public SKCanvasView(Context context) : base(context)
        {
        }

        public SKCanvasView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public new void Invalidate()
        {
            base.Invalidate();
            Paint();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            if (w > 0 && h > 0)
                Paint();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            Paint();
        }

        void Paint()
        {
            var info = new SKImageInfo(Math.Max(Width, 1), Math.Max(Height, 1));
            using (var surface = SKSurface.Create(info))
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface));
        }
    }

    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface)
        {
            Surface = surface;
        }

        public SKSurface Surface { get; }
    }
}
