/*
 * One-time binding that recolors a LinearLayout's existing background drawable from a color string
 * such as "#FF0000".
 */
using System;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ObroMex.Droid.CustomBinding
{
    public class ShapeBackgroundBinding : MvxAndroidTargetBinding
    {
        private readonly LinearLayout _linearLayout;

        public ShapeBackgroundBinding(LinearLayout view) : base(view)
        {
            _linearLayout = view;
        }

        protected override void SetValueImpl(object target, object value)
        {
        }

        /// <summary>
        /// SetValue is overridden whole, so the work runs here and SetValueImpl stays empty. A null
        /// value is ignored, and a string that Color.ParseColor cannot read makes it throw. The
        /// mode passed on is null.
        /// </summary>
        public override void SetValue(object value)
        {
            var appColorKey = value?.ToString();
            if(appColorKey != null)
                Utiles.AppThemeUtil.SetColorFilterCompat(_linearLayout.Background,
                    Color.ParseColor(appColorKey), null);
        }

        public override Type TargetType => typeof(string);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneTime;
    }
}
