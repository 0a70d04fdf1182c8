/*
 * One-way binding that tints a View's existing background drawable with a color resolved from a
 * string key, keeping the drawable's shape.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ObroMex.Droid.CustomBinding
{
    public class ViewBackgroundTintColorBinding : MvxAndroidTargetBinding
    {
        public ViewBackgroundTintColorBinding(View target)
            : base(target)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            // Null or empty keys leave the current tint as it is.
            if (string.IsNullOrEmpty(value?.ToString())) return;

            var view = target as View;
            var color = Utiles.AppThemeUtil.GetAppColor(value.ToString());

            // SrcIn keeps the color only where the drawable already draws, so its outline and
            // transparent areas stay. A null view passes a null drawable on.
            Utiles.AppThemeUtil.SetColorFilterCompat(view?.Background, color, PorterDuff.Mode.SrcIn);
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public override Type TargetType => typeof(string);
    }
}
