/*
 * A CheckedTextView that reads a font asset path from attribute 0 of the CustomFonts styleable and
 * applies it, keeping the current style. A font that can't be loaded is logged, and the existing
 * typeface stays.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross;

namespace ObroMex.Droid.CustomControls
{
    public class CustomCheckedTextView : CheckedTextView
    {
        /// <summary>
        /// Used by the runtime to wrap an existing Java instance, so no attributes are read here.
        /// </summary>
        protected CustomCheckedTextView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        public CustomCheckedTextView(Context context) : this(context, null) { }
        public CustomCheckedTextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public CustomCheckedTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            // The value is passed on as read, even when the attribute is absent.
            var customFont = a.GetString(0);
            SetCustomFont(customFont);
            a.Recycle();
        }

        public void SetCustomFont(string asset)
        {
            Typeface tf;
            try
            {
                tf = Typeface.CreateFromAsset(Context.Assets, asset);
            }
            catch (System.Exception e)
            {
                Log.Error("CheckedTextView", $"Could not get Typeface: {asset} Error: {e}");
                // Errors go to both the Android log and the app log service, and the method
                // returns without changing the typeface.
                Mvx.IoCProvider.Resolve<Core.Interfaces.ILogService>().HandleException(e);
                return;
            }

            if (tf != null)
            {
                // 0 is the normal style. The bold or italic style of the current typeface, if any,
                // carries over to the new font.
                TypefaceStyle style = 0;

                if (Typeface != null)
                    style = Typeface.Style;

                SetTypeface(tf, style);
            }
        }
    }
}
