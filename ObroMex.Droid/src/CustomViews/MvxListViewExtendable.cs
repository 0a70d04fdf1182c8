/*
 * A list view that, after each measure pass, has ViewsHelper.SetListViewHeightBasedOnChildren
 * adjust its height from its child rows.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Platforms.Android.Binding.Views;
using ObroMex.Droid.Utiles;


namespace ObroMex.Droid.CustomViews
{
    public class MvxListViewExtendable : MvxListView
    {
        public MvxListViewExtendable(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MvxListViewExtendable(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs, adapter)
        {
        }

        protected MvxListViewExtendable(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {

            // The base measure has to run first so the list has measured dimensions before the
            // helper is called.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            ViewsHelper.SetListViewHeightBasedOnChildren(this);
        }
    }
}
