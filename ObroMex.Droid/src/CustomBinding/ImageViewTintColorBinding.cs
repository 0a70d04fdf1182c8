/*
 * One-way binding that tints an ImageView by applying the bound Color as its color filter.
 */
using System;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ObroMex.Droid.CustomBinding
{
    public class ImageViewTintColorBinding : MvxAndroidTargetBinding
    {
        public ImageViewTintColorBinding(ImageView target)
            : base(target)
        {
        }

        /// <summary>
        /// The value is unboxed straight to Color, so null or any other type throws here. A target
        /// that is not an ImageView is skipped.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
	        (target as ImageView)?.SetColorFilter((Color)value);
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public override Type TargetType => typeof(Color);
    }
}
