/*
 * A RadioButton that reads a font asset path from attribute 0 of the CustomFonts styleable and
 * applies it, keeping the current style. If loading fails, the error is logged and the button
 * keeps its existing typeface.
 */
using Android.Content;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross;

namespace ObroMex.Droid.CustomControls
{
    public class CustomRadioButton : RadioButton
    {
        /// <summary>
        /// Used by the runtime to wrap an existing Java instance, so no attributes are read.
        /// </summary>
        protected CustomRadioButton(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CustomRadioButton(Context context) : this(context, null) { }
        public CustomRadioButton(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public CustomRadioButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            var customFont = a.GetString(0);
            // Called with whatever was read, with no empty check first.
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
                Log.Error("RadioButton", $"Could not get Typeface: {asset} Error: {e}");
                // After logging, the method returns before any typeface change.
                Mvx.IoCProvider.Resolve<Core.Interfaces.ILogService>().HandleException(e);
                return;
            }

            if (tf != null)
            {
                // 0 is the normal style. Any style of the current typeface is kept when the new
                // font is applied.
                TypefaceStyle style = 0;

                if (Typeface != null)
                    style = Typeface.Style;

                SetTypeface(tf, style);
            }
        }
    }
}
