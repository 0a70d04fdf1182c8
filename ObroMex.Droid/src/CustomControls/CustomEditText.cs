/*
 * An EditText that applies a font asset named in the CustomFonts attribute and reports a Back key
 * release seen before the input method consumes it. A caller registers one IBackPressedListener
 * through SetBackPressedListener. OnKeyPreIme calls it and then lets base handling continue.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross;

namespace ObroMex.Droid.CustomControls
{
    public class CustomEditText : EditText
    {
        private const string _tagLog = "EditText";
        /// <summary>
        /// A single listener, or null for none. Each SetBackPressedListener call replaces the
        /// previous one.
        /// </summary>
        private IBackPressedListener _onImeBack;

        protected CustomEditText(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CustomEditText(Context context) : this(context, null) { }
        public CustomEditText(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public CustomEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            var customFont = a.GetString(0);
            // The font is changed only when the attribute is present and non-empty.
            if (!string.IsNullOrEmpty(customFont))
            {
                SetCustomFont(customFont);
            }
            a.Recycle();
        }

        public override bool OnKeyPreIme([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // OnKeyPreIme runs before the soft keyboard handles the key. Only the release of Back
            // notifies, so one press gives one call.
            if (e.KeyCode == Keycode.Back && e.Action == KeyEventActions.Up)
                _onImeBack?.OnImeBack(this);
            // Base handling always follows, so the listener can't cancel the Back key.
            return base.OnKeyPreIme(keyCode, e);
        }

        public void SetBackPressedListener(IBackPressedListener listener)
        {
            _onImeBack = listener;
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
                // A failed load is logged and the current typeface is kept.
                Log.Error(_tagLog, $"Could not get Typeface: {asset} Error: {e}");
                Mvx.IoCProvider.Resolve<Core.Interfaces.ILogService>().HandleException(e);
                return;
            }

            if (tf != null)
            {
                // Keeps the existing style when swapping the font, with 0 (normal) if there is no
                // typeface yet.
                TypefaceStyle style = 0;

                if (Typeface != null)
                    style = Typeface.Style;

                SetTypeface(tf, style);
            }
        }

        /// <summary>
        /// Implemented by whoever needs to react when the user dismisses the keyboard with Back.
        /// </summary>
        public interface IBackPressedListener
        {
            void OnImeBack(CustomEditText editText);
        }
    }
}
