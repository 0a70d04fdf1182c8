/*
 * Adapter for the report list that creates ReportRowViewHolder rows, each with its own Android
 * binding context. Before building a row, it swaps out a layout inflater whose native handle is
 * zero for the inflater of the parent's activity.
 */
using Android.Views;
using Android.Support.V7.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using System;
using Android.App;

namespace ObroMex.Droid.Views.Frags.Reports.Controls
{
    public class ReportsAdapter : MvxRecyclerAdapter
    {
        public ReportsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            //On some devices this parameter is null so we need to generate it ourselves
            if (BindingContext.LayoutInflaterHolder.LayoutInflater.Handle.Equals(IntPtr.Zero))
            {
                // Casts parent.Context to Activity, so a context that is not an Activity throws
                // InvalidCastException here.
                LayoutInflater layoutInflater = ((Android.App.Activity)parent.Context).LayoutInflater;
                // Stored on the shared BindingContext, so later rows reuse it and skip this
                // branch.
                BindingContext.LayoutInflaterHolder = new MvxSimpleLayoutInflaterHolder(layoutInflater);
            }

            // Each holder gets a new binding context over the parent context and the shared
            // inflater holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new ReportRowViewHolder(this.InflateViewForHolder(parent, viewType, bindingContext), bindingContext);
        }
    }
}
