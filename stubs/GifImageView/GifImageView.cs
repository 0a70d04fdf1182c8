// Stand-in for the GIF image view (Felipecsl.GifImageViewLib): holds the GIF bytes and whether it is animating; draws
// nothing. Only the members ObroMex calls.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Felipecsl.GifImageViewLib
{
    public class GifImageView : ImageView
    {
        public GifImageView(Context context) : base(context)
        {
        }

        public GifImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal byte[] Bytes { get; private set; }
        internal bool IsAnimating { get; private set; }

        public void SetBytes(byte[] bytes) => Bytes = bytes;

        public void StartAnimation() => IsAnimating = Bytes != null;
    }
}
