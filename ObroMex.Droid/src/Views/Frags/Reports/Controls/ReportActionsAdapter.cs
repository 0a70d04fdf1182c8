/*
 * Supplies the cells for a row of report actions, caching one cell and holder per position so each
 * position keeps its own view. GetView stores the position in a field before the base class calls
 * GetBindableView, which reads it, so the two must run in that order. A cached cell has its
 * binding context pointed at the new item, while an unseen position inflates a new cell. Every
 * cell then gets an equal share of the row.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Reports.Client;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.Views.Frags.Reports.Controls
{
    public class ReportActionsAdapter : MvxAdapterWithChangedEvent
    {
        private int _position;
        private readonly Dictionary<int, ReportActionViewHolder> _views = new Dictionary<int, ReportActionViewHolder>();

        public ReportActionsAdapter(Context context)
            : base(context)
        {
        }

        public ReportActionsAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            View cell;
            ReportActionViewHolder holder;
            var actionItem = dataContext as ReportActionItem;
            if (_views.ContainsKey(_position))
            {
                holder = _views[_position];
                cell = holder.Cell;
                if (cell is IMvxBindingContextOwner owner)
                {
                    owner.BindingContext.DataContext = dataContext;
                }
            }
            else
            {
                // Null is passed instead of convertView so a new cell is always inflated; reuse
                // comes from the position cache.
                cell = base.GetBindableView(null, dataContext, parent, Resource.Layout.item_report_action_item);
                holder = new ReportActionViewHolder(cell);
                _views.Add(_position, holder);
            }

            if (actionItem != null)
            {
                // Only position 0 hides its separator, so separators appear between neighbouring
                // actions.
                holder.SetData(actionItem, _position == 0);
            }

            // Width 0 with weight 1 makes the cells share the parent's width equally in a
            // horizontal layout.
            cell.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1);

            return cell;
        }

        protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            _position = position;
            return base.GetView(position, convertView, parent, templateId);
        }
    }
}
