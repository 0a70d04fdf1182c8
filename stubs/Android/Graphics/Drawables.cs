// Stand-in for the Android platform's drawables (Android.Graphics.Drawables): they hold colours, bounds and
// frames; Draw does nothing.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.Graphics.Drawables.Shapes;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; set; } = new Rect();
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public ColorFilter ColorFilter { get; private set; }
        public ICallback Callback { get; private set; }
        internal int ResourceId { get; set; }

        /// <summary>
        /// Any non-zero id gives a 1x1 drawable in this stub. Android sizes it from the resource.
        /// </summary>
        internal static Drawable FromResource(int id) => id == 0 ? null : new ResourceDrawable { ResourceId = id };

        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void SetCallback(ICallback cb) => Callback = cb;
        public int? Tint { get; private set; }

        public void SetTint(int tintColor) => Tint = tintColor;

        public virtual void Draw(Canvas canvas)
        {
        }

        public interface ICallback
        {
        }

        sealed class ResourceDrawable : Drawable
        {
            public override int IntrinsicWidth => 1;
            public override int IntrinsicHeight => 1;
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable()
        {
        }

        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class GradientDrawable : Drawable
    {
        public Color Color { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }

        public void SetColor(int argb) => Color = new Color(argb);

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] _layers;
        readonly int[][] _insets;

        public LayerDrawable(Drawable[] layers)
        {
            _layers = layers;
            _insets = new int[layers.Length][];
        }

        public void SetLayerInset(int index, int l, int t, int r, int b) => _insets[index] = new[] { l, t, r, b };
    }

    public class InsetDrawable : Drawable
    {
        public InsetDrawable(Drawable drawable, int inset)
        {
            Drawable = drawable;
            Inset = inset;
        }

        public Drawable Drawable { get; }
        public int Inset { get; }
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable()
        {
        }

        public Paint Paint { get; } = new Paint();
        public Shape Shape { get; set; }
        public ShaderFactory CurrentShaderFactory { get; private set; }

        public void SetShaderFactory(ShaderFactory fact) => CurrentShaderFactory = fact;

        public abstract class ShaderFactory : Java.Lang.Object
        {
            public abstract Shader Resize(int width, int height);
        }
    }

    public class PaintDrawable : ShapeDrawable
    {
    }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// The resources are ignored here, so the intrinsic size is the raw bitmap size. Android
        /// scales it to the display density.
        /// </summary>
        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    public class VectorDrawable : Drawable
    {
    }

    public class AnimationDrawable : Drawable
    {
        readonly List<(Drawable Frame, int Duration)> _frames = new List<(Drawable, int)>();
        int _current = -1;

        public bool OneShot { get; set; }
        public bool IsRunning { get; private set; }
        public int NumberOfFrames => _frames.Count;
        public Drawable Current => _current >= 0 ? _frames[_current].Frame : null;

        public void AddFrame(Drawable frame, int duration) => _frames.Add((frame, duration));
        public Drawable GetFrame(int index) => _frames[index].Frame;
        public int GetDuration(int i) => _frames[i].Duration;

        public virtual bool SelectDrawable(int index)
        {
            if (index < 0 || index >= _frames.Count || index == _current)
                return false;
            _current = index;
            return true;
        }

        public void Start()
        {
            if (IsRunning || _frames.Count == 0)
                return;
            IsRunning = true;
            Step(0);
        }

        void Step(int index)
        {
            if (!IsRunning)
                return;
            SelectDrawable(index);
            var next = index + 1;
            if (next >= _frames.Count)
            {
                if (OneShot)
                {
                    IsRunning = false;
                    return;
                }
                next = 0;
            }
            Application.Post(() => Step(next), _frames[index].Duration);
        }

        public void Stop() => IsRunning = false;
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
    }

    public class RectShape : Shape
    {
    }
}
