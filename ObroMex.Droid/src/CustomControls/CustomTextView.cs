/*
 * A TextView that applies an asset font and adds bold or colored spans to parts of its current
 * Text. The constructor reads the font from CustomFonts and a style mode from StyleText. Callers
 * set Text first and then call ApplayTextStyle or SetTermsBoldTextStyle. Both rebuild
 * TextFormatted from the current Text, so any spans set earlier are dropped.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Widget;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Droid.Utiles;
using MvvmCross;

namespace ObroMex.Droid.CustomControls
{
    public class CustomTextView : TextView
    {
        #region Fields

        /// <summary>
        /// The StyleText mode: -1 means none, 0 bold and 1 orange. Any other value makes
        /// ApplayTextStyle do nothing.
        /// </summary>
        private int _textStyleIndex;

        #endregion

        #region Ctors

        protected CustomTextView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public CustomTextView(Context context) : this(context, null) { }
        public CustomTextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public CustomTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
         {
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            var customFont = a.GetString(0);
            if (!string.IsNullOrEmpty(customFont))
            {
                SetCustomFont(customFont);
            }

            // Reads the style mode. It only takes effect when ApplayTextStyle is called.
            SetStyleTextAttribute(attrs);

            a.Recycle();
        }

        #endregion

        #region Methods



        public void SetCustomFont(string asset)
        {
            Typeface tf;
            try
            {
                tf = AppThemeUtil.GetFont(asset);
            }
            catch (System.Exception e)
            {
                // A failed load is logged and the current typeface is kept.
                Log.Error("TextView", $"Could not get Typeface: {asset} Error: {e}");
                Mvx.IoCProvider.Resolve<Core.Interfaces.ILogService>().HandleException(e);
                return;
            }

            if (tf == null)
                return;

            // Keeps the current style, or normal when there is no typeface yet.
            SetTypeface(tf, Typeface?.Style ?? 0);
        }

        public void ApplayTextStyle(string textToStyle)
        {

            // An empty term or mode -1 leaves the text unchanged.
            if (string.IsNullOrEmpty(textToStyle) || _textStyleIndex == -1)
                return;

            switch (_textStyleIndex)
            {
                // Bolds the first textToStyle.Length characters.
                case 0: // bold
                    SetBoldTextStyle(textToStyle);
                    break;
                case 1:
                    // Colors the prefix with myCowsOrange and bolds where the term is found.
                    SetColorTextStyle(textToStyle, new Color(ContextCompat.GetColor(Context, Resource.Color.myCowsOrange)));
                    break;

            }
        }

        private void SetColorTextStyle(string textToStyle, Color color)
        {
            try
            {
                var styledString = new SpannableString(Text);
                // The match is ordinal against the lower-cased Text, with textToStyle used as
                // given.
                var index = Text.ToLower().IndexOf(textToStyle, 0, StringComparison.Ordinal);

                // The color always covers the first textToStyle.Length characters, wherever the
                // match is. For example, Text "Cow 12 due" with "cow" colors 0–3 and, matching at
                // 0, also bolds 0–3. A term longer than Text makes SetSpan throw, and the catch
                // logs it.
                styledString.SetSpan(new ForegroundColorSpan(color), 0, textToStyle.Length,
                    SpanTypes.ExclusiveExclusive);
                if (index > -1)
                {
                    styledString.SetSpan(new StyleSpan(TypefaceStyle.Bold), index, index + textToStyle.Length,
                        SpanTypes.ExclusiveExclusive);
                }

                TextFormatted = styledString;
            }
            catch (System.Exception ex)
            {
                Mvx.IoCProvider.Resolve<Core.Interfaces.ILogService>().HandleException(ex);

            }
        }
        private void SetBoldTextStyle(string textToStyle)
        {
            var styledString = new SpannableString(Text);
            // No search and no try block. The span runs from 0 to the term's length, so a term
            // longer than Text throws to the caller.
            styledString.SetSpan(new StyleSpan(TypefaceStyle.Bold), 0, textToStyle.Length, SpanTypes.ExclusiveExclusive);
            TextFormatted = styledString;
        }


        private void SetStyleTextAttribute(IAttributeSet attrs)
        {
            var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.StyleText);
            // -1 when the attribute is absent, which disables ApplayTextStyle.
            _textStyleIndex = a.GetInt(0, -1);
        }

        public void SetTermsBoldTextStyle(IEnumerable<string> boldTerms)
        {
            // Null leaves the text unchanged. An empty sequence still resets TextFormatted to the
            // plain Text.
            if (boldTerms == null)
                return;

            // Spans for every term go onto one string, so overlapping matches both stay bold.
            var styledString = new SpannableString(Text);
            if (boldTerms != null)
                foreach (var term in boldTerms)
                {
                    IEnumerable<int> indexes;
                    var searchTerm = term;
                    // In dev mode the first character of each term is dropped when searching, and
                    // the span covers the searched part.
                    if (AppConsts.IsDevMode())
                    {
                        // Math.Min keeps Substring valid for an empty term. For example,
                        // "Holstein" is searched as "olstein" and the span is 7 characters long.
                        searchTerm = term.Substring(Math.Min(1, term.Length));
                        indexes = Text.AllIndexesOf(searchTerm);
                    }
                    else
                    {
                        indexes = Text.AllIndexesOf(term);
                    }

                    // Every occurrence found is bolded, each span as long as the searched string.
                    foreach (var index in indexes)
                    {
                        styledString.SetSpan(new StyleSpan(TypefaceStyle.Bold), index, index + searchTerm.Length, SpanTypes.ExclusiveExclusive);
                    }
                }

            TextFormatted = styledString;
        }

        #endregion
    }
}
