/*
 * A frame control that inflates the reviewFilterCutomControl layout into itself from every
 * constructor, including the runtime's JNI constructor.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.CustomControls
{
    public class CustomGroupGraphFilterControl  :MvxFrameControl
    {
        #region Ctors

        public CustomGroupGraphFilterControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected CustomGroupGraphFilterControl(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public CustomGroupGraphFilterControl(int templateId, Context context, IAttributeSet attrs) : base(templateId, context, attrs)
        {
            Initialize();
        }

        #endregion

        #region Methods

        private void Initialize()
        {
            // Passing this as the root attaches the inflated layout directly as children of this
            // control.
            Inflate(Context, Resource.Layout.reviewFilterCutomControl, this);
        }
        #endregion
    }
}
