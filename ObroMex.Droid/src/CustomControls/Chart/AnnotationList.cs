/*
 * Frame control that fills itself with the AnnotationList layout through MvvmCross binding
 * inflation, so bindings in that layout use this control's data context.
 */
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.CustomControls.Chart
{
    public class AnnotationList : MvxFrameControl
    {
        public AnnotationList(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.BindingInflate(Resource.Layout.AnnotationList, this);
            // Runs the configuration-change path once, with the current configuration, right after
            // inflation.
            this.OnConfigurationChanged(this.Context.Resources.Configuration);
        }
    }
}
