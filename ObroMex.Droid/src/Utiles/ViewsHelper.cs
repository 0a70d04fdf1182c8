/*
 * View helpers for enabling or disabling whole control trees, sizing an MvxListView tall enough to
 * show every row at once, and mapping Android orientation to the core enum. The two height methods
 * differ: one measures every row, and the other multiplies the row count by a fixed dimension.
 */
using Android.Content.Res;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

using MvvmCross.Platforms.Android.Binding.Views;

using Orientation = ObroMex.Core.Enums.CoreOrientation;

namespace ObroMex.Droid.Utiles
{
	public static class ViewsHelper
    {
        public static void EnableControls(ViewGroup vg)
        {
            EnableDisableControls(true, vg);
        }

        public static void DisableControls(this ViewGroup vg)
        {
            EnableDisableControls(false, vg);
        }

        public static void EnableDisableControls(bool enable, ViewGroup vg)
        {
			// A null group is ignored; otherwise every descendant is set, but not the group
			// itself.
			if(vg == null)
			{
                return;
			}

            for (int i = 0; i < vg.ChildCount; i++)
            {
                View child = vg.GetChildAt(i);
                child.Enabled = enable;

                if (child is ViewGroup viewGroup)
                {
                    EnableDisableControls(enable, viewGroup);
                }
            }
        }

        public static void SetListViewHeightBasedOnChildren(this MvxListView listView)
        {
			if(listView == null || listView.Adapter == null)
            {
                return;
            }

            var listAdapter = listView.Adapter;

            int totalHeight = 0;

            ViewGroup.LayoutParams paramsListView;
            for (int i = 0; i < listAdapter.Count; i++)
            {
                // A new row view is built for each item with no view reuse, and Measure(0, 0)
                // passes unspecified specs, so each row reports its natural height.
                var listItem = listAdapter.GetView(i, null, listView);

                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }

            paramsListView = listView.LayoutParameters;
            // Dividers sit only between rows, e.g. three rows of 40 px with a 2 px divider give
            // 120 + 2 × 2 = 124 px; an empty adapter gives 0.
            paramsListView.Height = totalHeight + (listView.DividerHeight * (listAdapter.Count > 0 ? listAdapter.Count - 1 : 0));
            listView.LayoutParameters = paramsListView;
            listView.RequestLayout();
        }

        public static void SetListViewHeightBasedOnChildren(MvxListView listView, int dimensionId)
        {
            if (listView == null || listView.Adapter == null)
            {
                return;
            }

            ViewGroup.LayoutParams paramsListView;

            paramsListView = listView.LayoutParameters;

            // GetDimension returns pixels for the current display, so the height is the row count
            // times that value, with no divider space added.
            var dimensionHeight = (int)listView.Context.Resources.GetDimension(dimensionId);

            paramsListView.Height = listView.Adapter.Count * dimensionHeight;
            listView.LayoutParameters = paramsListView;
        }

        public static Orientation ConvertToCoreOrientation(Android.Content.Res.Orientation orientationNative)
        {
            // Every value other than Landscape, including undefined ones, maps to Portrait.
            return orientationNative == Android.Content.Res.Orientation.Landscape ? Orientation.Landscape : Orientation.Portrait;
        }
    }
}
