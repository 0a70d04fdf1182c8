/*
 * Lays out the cells of one report row horizontally through an MvvmCross adapter, choosing an
 * image or a text layout per cell. Each cell's share of the row width comes from its Width used as
 * a layout weight. The first cell has its separator hidden.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.Views.Frags.Reports.Controls
{
    public class ReportCellsLinearLayout : MvxLinearLayout
    {
        /// <summary>
        /// Every instance is built with its own ReportCellsAdapter, which produces the views for
        /// the bound items.
        /// </summary>
        public ReportCellsLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs, new ReportCellsAdapter(context))
        {

        }

    }

    public class ReportCellsAdapter : MvxAdapterWithChangedEvent
    {
        public ReportCellsAdapter(Context context) : base(context)
        {

        }
        public ReportCellsAdapter(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            View view;
            ReportCellViewHolderBase holder;
            if (dataContext is ReportCellDataContext item)
            {
                if (item.MobileMetaType == MobileColumnMetaType.Image)
                {
                    // Null is passed instead of convertView, so each call inflates a fresh view
                    // and nothing is recycled between the two cell layouts.
                    view = base.GetBindableView(null, dataContext, parent, Resource.Layout.report_data_row_image);
                    holder = new ReportImageCellViewHolder(view);
                }
                else
                {
                    view = base.GetBindableView(null, dataContext, parent, Resource.Layout.report_data_row_item);
                    holder = new ReportCellViewHolder(view);
                }

                if (item != null)
                {
                    holder.SetData(item);

                    var itemWidth = item.Width;

                    // Width 0, MATCH_PARENT (-1) height and the item's Width as weight make the
                    // cells split the row in proportion. For example, widths 1 and 2 give the
                    // first cell a third of the row and the second two thirds.
                    var columnElement = new LinearLayout.LayoutParams(0, -1, itemWidth);
                    view.LayoutParameters = columnElement;
                }
                return view;
            }

            // Items that are not ReportCellDataContext still get the text layout, but no data is
            // set and no weight is applied.
            view = base.GetBindableView(null, dataContext, parent, Resource.Layout.report_data_row_item);
            holder = new ReportCellViewHolder(view);

            return view;
        }
        protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            var view = base.GetView(position, convertView, parent, templateId);

            if (position == 0)
            {
                // The first column has no separator to its left.
                view.FindViewById(Resource.Id.viewSep).Visibility = ViewStates.Gone;
            }

            return view;
        }

        public override int ViewTypeCount => 2; // first image others not


        public override int GetItemViewType(int position)
        {
            // Image cells get type 1. Every other item, including one that is not a
            // ReportCellDataContext, gets type 0, matching the two layouts chosen in
            // GetBindableView.
            var reportCellDataContext = GetRawItem(position) as ReportCellDataContext;

            if (reportCellDataContext != null)
            {
                if (reportCellDataContext.MobileMetaType == MobileColumnMetaType.Image)
                {
                    return 1;
                }
            }

            return 0;
        }
    }
}
