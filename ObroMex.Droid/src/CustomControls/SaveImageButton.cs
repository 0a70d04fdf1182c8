/*
 * An AppCompat image view that tints its image white in every constructor and uses opacity to show
 * whether it is enabled. It is fully opaque when enabled and half transparent when disabled.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;

namespace ObroMex.Droid.CustomControls
{
    public class SaveImageButton : AppCompatImageView
    {

        public override bool Enabled { 
            get => base.Enabled;
            set {
                base.Enabled = value;

                // This reads Enabled back after setting it, so the alpha follows the value the
                // base view actually holds.
                if (Enabled)
                {
                    Alpha = 1f;
                }
                else {
                    Alpha = 0.5f;
                }
            }
        }

        public SaveImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InitControl();
        }

        public SaveImageButton(Context context) : base(context)
        {
            InitControl();
        }

        public SaveImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitControl();
        }

        public SaveImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitControl();
        }

        private void InitControl()
        {
            // SrcIn keeps the image's shape through its alpha and replaces every visible colour
            // with white.
            SetColorFilter(Color.White, PorterDuff.Mode.SrcIn);
        }
    }
}
