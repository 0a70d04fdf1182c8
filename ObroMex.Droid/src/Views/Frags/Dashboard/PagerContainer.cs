/*
 * A FrameLayout that wraps a ViewPager placed as its first child. It turns off child clipping and
 * uses a software layer, so content can draw outside its children's bounds. Once inflation
 * finishes, it registers itself as the pager's page change listener, but its callbacks do nothing.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace ObroMex.Droid.Views.Frags.Dashboard
{
	public class PagerContainer : FrameLayout , ViewPager.IOnPageChangeListener
	{
		private ViewPager mPager;

		public PagerContainer(Context context) : base(context) { init(); }
		public PagerContainer(Context context, IAttributeSet attrs) : base(context, attrs) { init(); }
		public PagerContainer(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { init();}

		void init() {
			this.SetClipChildren(false);
			this.SetLayerType(LayerType.Software, null);
		}

		protected override void OnFinishInflate() {
			base.OnFinishInflate();
			// The first child must be a ViewPager. Any other first child fails the cast, and a
			// container with no children fails at the listener call.
			mPager = (ViewPager) this.GetChildAt(0);
			mPager.AddOnPageChangeListener(this);
		}

		public ViewPager getViewPager() {
			return mPager;
		}

		public void OnPageScrollStateChanged(int state) {
		}

		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) {
		}

		public void OnPageSelected(int position){
		}
	}
}
