using Android.Content;
using Android.Content.Res;
using Android.Util;
using static Android.Content.Context;
using static Android.Content.Res.Resources;

namespace ObroMex.Droid.CustomControls.ListViewCustom
{
    /// <summary>
    /// Helpers that return TypedArray results wrapped so they can be used in a using block and
    /// released automatically.
    /// </summary>
    public static class ContextExtensions
    {
        /// <summary>
        /// Disposable wrapper around TypedArray
        /// </summary>
        /// <param name="ctx">Context that provides ObtainStyledAttributes method, usually it is an Activity component or theme</param>
        /// <param name="attrs">Native attributes</param>
        /// <returns></returns>
        public static DisposableTypedArray ObtainDisposableStyledAttributes(this Context ctx, int[] attrs)
        {
            // This reads the given attributes from the context's theme only, without any XML set.
            return new DisposableTypedArray(ctx.ObtainStyledAttributes(attrs));
        }

        /// <summary>
        /// Disposable wrapper around TypedArray
        /// </summary>
        /// <param name="ctx">Context that provides ObtainStyledAttributes method, usually it is an Activity component or theme</param>
        /// <param name="set">attribute from XML</param>
        /// <param name="attrs">Attributes to look for</param>
        /// <returns></returns>
        public static DisposableTypedArray ObtainDisposableStyledAttributes(this Context ctx, IAttributeSet set, int[] attrs)
        {
            // The XML attributes are resolved against the theme, with no default style.
            return new DisposableTypedArray(ctx.ObtainStyledAttributes(set, attrs));
        }

        /// <summary>
        /// Disposable wrapper around TypedArray
        /// </summary>
        /// <param name="ctx">Context that provides ObtainStyledAttributes method, usually it is an Activity component or theme</param>
        /// <param name="resid">Resource id for declared attributes</param>
        /// <param name="attrs">attributes to look for.</param>
        /// <returns></returns>
        public static DisposableTypedArray ObtainDisposableStyledAttributes(this Context ctx, int resid, int[] attrs)
        {
            // Values are taken from the given style resource rather than from the theme.
            return new DisposableTypedArray(ctx.ObtainStyledAttributes(resid, attrs));
        }

        /// <summary>
        /// Disposable wrapper around TypedArray
        /// </summary>
        /// <param name="ctx">Context that provides ObtainStyledAttributes method, usually it is an Activity component or theme</param>
        /// <param name="set">attribute from XML</param>
        /// <param name="attrs">Attributes to look for</param>
        /// <param name="defStyleAttr">Declared at apply style</param>
        /// <param name="defStyleRes">resource id of specific actual style</param>
        /// <returns></returns>
        public static DisposableTypedArray ObtainDisposableStyledAttributes(this Context ctx, IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
        {
            // Resolution order is the XML set, then the defStyleAttr theme attribute, then
            // defStyleRes, then the theme. A value of 0 for either style argument skips that step.
            return new DisposableTypedArray(ctx.ObtainStyledAttributes(set, attrs, defStyleAttr, defStyleRes));
        }
    }
}
