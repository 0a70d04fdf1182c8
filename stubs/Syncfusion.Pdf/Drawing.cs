// Stand-in for the PDF library's drawing primitives: only the members ObroMex calls.
namespace Syncfusion.Drawing
{
    public struct Color
    {
        internal byte A, R, G, B;

        public static Color Black => FromArgb(255, 0, 0, 0);

        public static Color FromArgb(int alpha, int red, int green, int blue)
        {
            return new Color { A = (byte)alpha, R = (byte)red, G = (byte)green, B = (byte)blue };
        }
    }

    public struct PointF
    {
        internal float X, Y;

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct SizeF
    {
        internal float H;

        internal SizeF(float width, float height)
        {
            Width = width;
            H = height;
        }

        public float Width { get; }
    }

    public struct RectangleF
    {
        internal float X, Y, Width, Height;

        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
