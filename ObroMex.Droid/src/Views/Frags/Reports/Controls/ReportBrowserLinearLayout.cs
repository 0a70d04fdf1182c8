/*
 * Shows report headers and report teasers in one bound linear layout, choosing a layout for each
 * item's type. The adapter reports two view types so a recycled cell is reused only for an item of
 * the same kind.
 */
using Android.Content;
using Android.Util;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.Views.Frags.Reports.Controls
{
    public class ReportBrowserLinearLayout : MvxLinearLayout
    {
        public ReportBrowserLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new ReportBrowserAdapter(context);
        }
    }

    public class ReportBrowserAdapter : MvxAdapterWithChangedEvent
    {
        public ReportBrowserAdapter(Context context) : base(context)
        {
        }

        public override int GetItemViewType(int position)
        {
            // Headers map to type 0 and every other item to type 1, matching ViewTypeCount of 2.
            if (GetRawItem(position) is Core.Models.Reports.ReportHeaderModel)
            {
                return 0;
            }

            return 1;
        }

        public override int ViewTypeCount => 2;

        protected override Android.Views.View GetBindableView(Android.Views.View convertView, object dataContext, Android.Views.ViewGroup parent, int templateId)
        {
            // Items that are neither a header nor a teaser keep the templateId passed in.
            if (dataContext is Core.Models.Reports.ReportHeaderModel)
            {
                templateId = Resource.Layout.item_report_header;
            }
            else if (dataContext is Core.Models.Reports.ReportTeaserModel)
            {
                templateId = Resource.Layout.item_report_teaser;
            }

            return base.GetBindableView(convertView, dataContext, parent, templateId);
        }
    }
}
