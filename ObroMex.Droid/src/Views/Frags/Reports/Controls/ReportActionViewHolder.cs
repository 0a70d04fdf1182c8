/*
 * Wraps one inflated report action cell and its separator view so the actions adapter can cache
 * the cell and show or hide the separator per position.
 */
using Android.Graphics.Drawables;
using Android.Views;
using ObroMex.Core.Models.Reports.Client;

namespace ObroMex.Droid.Views.Frags.Reports.Controls
{
    public class ReportActionViewHolder
    {
        private readonly View _separator;
        public ReportActionViewHolder(View cell)
        {
            Cell = cell;
            _separator = cell.FindViewById<View>(Resource.Id.separator);
        }

        public View Cell { get; }

        public void SetData(ReportActionItem actionItem, bool removeSeparator)
        {
            // Gone rather than Invisible, so a hidden separator takes no space.
            _separator.Visibility = removeSeparator ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
