using Android.Content;
using Android.Util;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.CustomControls.ListViewCustom
{
    /// <summary>
    /// The main screen's side-menu list: an MvxListView that the layout names by this type, so the
    /// drawer finds it by id.
    /// </summary>
    public class MvxListViewWithHeader : MvxListView
    {
        public MvxListViewWithHeader(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
