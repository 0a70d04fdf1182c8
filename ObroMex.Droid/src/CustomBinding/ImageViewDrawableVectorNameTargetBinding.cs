using System;
using Android.Widget;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace ObroMex.Droid.CustomBinding
{
    /// <summary>
    /// Shows the drawable named by the bound string in an ImageView; a null or empty name clears
    /// the image.
    /// </summary>
    public class ImageViewDrawableVectorNameTargetBinding : MvxAndroidTargetBinding
    {
        public ImageViewDrawableVectorNameTargetBinding(ImageView target)
            : base(target)
        {
        }

        public override Type TargetType => typeof(string);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            var imageView = target as ImageView;
            var name = value?.ToString();
            if (imageView == null)
            {
                return;
            }

            // Vector drawables go through the compat manager, so they load on every API level.
            imageView.SetImageDrawable(string.IsNullOrEmpty(name) ? null : AppThemeUtil.GetIcon(imageView.Context, name));
        }
    }
}
