/*
 * Bindable linear layout, built from XML attributes, whose children are produced by a
 * ReportActionsAdapter created with the same context.
 */
using MvvmCross.Platforms.Android.Binding.Views;
using Android.Util;
using Android.Runtime;
using Android.Content;

namespace ObroMex.Droid.Views.Frags.Reports.Controls
{
    public class ReportActionsLinearLayout : MvxLinearLayout
    {
        public ReportActionsLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs, new ReportActionsAdapter(context))
        {
        }
    }
}
