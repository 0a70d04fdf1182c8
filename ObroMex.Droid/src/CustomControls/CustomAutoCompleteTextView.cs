/*
 * An autocomplete box whose right-hand icon is a search glass while empty and a clear button once
 * text is typed. Tapping the clear button empties the text and sets _isNull. On the next item
 * click with that flag still set, NullItemClick is raised. SelectedObjectChanged resets the flag.
 * When focused while empty and attached to a window, it opens its drop-down. An item that resolves
 * to null only hides the keyboard.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.Views;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Droid.Utiles;

namespace ObroMex.Droid.CustomControls
{
    public class CustomAutoCompleteTextView : MvxAutoCompleteTextView, View.IOnTouchListener
    {
        #region Events

        public event EventHandler NullItemClick;

        #endregion
        #region Fields

        /// <summary>
        /// Mirrors which icon is shown. OnTouch ignores taps unless it is true.
        /// </summary>
        private bool _isDeleteActive;
        /// <summary>
        /// Set by a tap on the clear icon and reset whenever the selected object changes.
        /// </summary>
        private bool _isNull;

        #endregion

        #region Ctor

        public CustomAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        #endregion

        #region Methods

        private void Initialize()
        {
            SetLeftIconImage();
            this.SetTypeface(AppThemeUtil.GetFont("Fonts/GuardianSans-Light.otf"),
                TypefaceStyle.Normal);
            this.SetOnTouchListener(this);
            SelectedObjectChanged += CustomAutoCompleteTextView_SelectedObjectChanged;
            // Runs only if an adapter already exists at construction. The predicate returns false
            // for every item.
            if (Adapter != null)
                Adapter.FilterPredicate = (o, s) => false;
        }

        protected override void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
            // ShowDropDown needs the view attached to a window, hence the WindowToken check.
            if (gainFocus && String.IsNullOrEmpty (Text) && WindowToken !=null)
                this.ShowDropDown();
        }

        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text,start,lengthBefore,lengthAfter);
            // Refreshing here keeps the icon and _isDeleteActive in step with every text change,
            // including the clear in OnTouch.
            SetLeftIconImage();
        }
        private void SetLeftIconImage()
        {
            _isDeleteActive = !string.IsNullOrEmpty(Text);
            var iconType = _isDeleteActive ? Resource.Drawable.roundedXorange : Resource.Drawable.whiteSearch;
            // The icon sits in the right slot, index 2, which OnTouch measures.
            this.SetCompoundDrawablesWithIntrinsicBounds(0, 0, iconType, 0);
        }
        private void CustomAutoCompleteTextView_SelectedObjectChanged(object sender, EventArgs e)
        {
            _isNull = false;

        }
        #endregion
        #region Implements IOnTouchListener

        public bool OnTouch(View v, MotionEvent e)
        {
            var isHandled = false;

            // Only finger-up acts. Returning false lets normal touch handling such as cursor
            // placement continue.
            if (e.Action != MotionEventActions.Up)
                return false;

            if (!_isDeleteActive)
                return false;


            // A tap hits the icon when it falls within the icon's width of the right edge. For
            // example, with Right 500 and a 48-pixel icon, RawX must be at least 452.
            if (e.RawX >= Right - GetCompoundDrawables()[2].Bounds.Width())
            {
                // Setting Text fires OnTextChanged, which switches back to the search icon and
                // turns _isDeleteActive off.
                Text = string.Empty;
                _isNull = true;
                isHandled = true;
            }


            return isHandled;
        }

        protected override void OnItemClick(int position)
        {
            try
            {
                // A null item skips base.OnItemClick, so no selection is made.
                var item = ItemsSource.Cast<object>().ToList().GetItemInIndex(position, false);
                // if null assigned
                if (item == null)
                {
                    HideKeyboard();
                    return;
                }

                base.OnItemClick(position);
                if (_isNull)
                {
                    // Raised only when the field was cleared through the icon and no selection
                    // change has reset the flag since.
                    NullItemClick?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // Any failure during the click is passed to the log service rather than rethrown.
                Mvx.IoCProvider.Resolve<Core.Interfaces.ILogService>().HandleException(ex);
            }
        }

        private void HideKeyboard()
        {
            var manager = (Android.Views.InputMethods.InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            manager.HideSoftInputFromWindow(this.WindowToken, 0);
        }
        #endregion


        #region Overrides of MvxAutoCompleteTextView

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler added in Initialize.
                SelectedObjectChanged -= CustomAutoCompleteTextView_SelectedObjectChanged;

            }

            base.Dispose(disposing);

        }

        #endregion
    }
}
