/*
 * One-way binding that sets a TextView's text color from a bound Color value.
 */
using System;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ObroMex.Droid.CustomBinding
{
    public class TextViewTextColorBinding : MvxAndroidTargetBinding
    {
        public TextViewTextColorBinding(TextView target)
            : base(target)
        {
        }

        /// <summary>
        /// Null or a non-Color value throws on the unboxing cast. A target that is not a TextView
        /// is skipped.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            (target as TextView)?.SetTextColor((Color) value);
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public override Type TargetType => typeof(Color);
    }
}
