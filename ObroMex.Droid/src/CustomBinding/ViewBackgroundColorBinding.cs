/*
 * One-way binding that paints a View's background a solid color, looked up from a string key
 * through AppThemeUtil.GetAppColor.
 */
using System;
using Android.Graphics;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ObroMex.Droid.CustomBinding
{
    public class ViewBackgroundColorBinding : MvxAndroidTargetBinding
    {
        public ViewBackgroundColorBinding(View target) : base(target)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            // Null, or a value whose ToString is empty, leaves the current background unchanged.
            if (string.IsNullOrEmpty(value?.ToString())) return;

            var view = target as View;
            var color = Utiles.AppThemeUtil.GetAppColor(value.ToString());

            // A target that is not a View is skipped, but only after the color lookup has already
            // run.
            view?.SetBackgroundColor(color);
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public override Type TargetType => typeof(string);
    }
}
