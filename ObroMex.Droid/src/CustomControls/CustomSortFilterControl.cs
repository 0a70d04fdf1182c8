/*
 * A frame control that inflates the reviewSortCutomControl layout into itself from every
 * constructor, including the runtime's JNI one.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.CustomControls
{
    public class CustomSortFilterControl: MvxFrameControl
    {
        #region Ctors

        public CustomSortFilterControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected CustomSortFilterControl(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public CustomSortFilterControl(int templateId, Context context, IAttributeSet attrs) : base(templateId, context, attrs)
        {
            Initialize();
        }

        #endregion

        #region Methods

        private void Initialize()
        {
            // Using this as the root makes the layout's views direct children of the control.
            Inflate(Context, Resource.Layout.reviewSortCutomControl, this);
        }
        #endregion
    }
}
