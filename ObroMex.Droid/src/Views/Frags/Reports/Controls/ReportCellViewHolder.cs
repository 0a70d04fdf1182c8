/*
 * Fills a single report cell from a ReportCellDataContext, either as text (title plus value) or as
 * a title plus an icon, with colors taken from the app theme.
 */
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Reports;
using ObroMex.Droid.Utiles;

namespace ObroMex.Droid.Views.Frags.Reports.Controls
{
    public abstract class ReportCellViewHolderBase
    {
        /// <summary>
        /// Lets the adapter fill a cell without knowing whether it shows text or an image.
        /// </summary>
        public abstract void SetData(ReportCellDataContext reportItem);
    }

    public class ReportCellViewHolder : ReportCellViewHolderBase
    {
        readonly TextView _valueTextView;
        readonly TextView _keyTextView;

        public ReportCellViewHolder(View cell)
        {
            _valueTextView = cell.FindViewById<TextView>(Resource.Id.textViewValue);
            _keyTextView = cell.FindViewById<TextView>(Resource.Id.textViewKey);
        }

        public override void SetData(ReportCellDataContext reportItem)
        {
            _valueTextView.Text = reportItem.DisplayValue;
            _keyTextView.Text = reportItem.DisplayTitle;

            var color = AppThemeUtil.GetAppColor(reportItem .ColorName);
            // With RowColor set, both title and value take the theme color. Otherwise only the
            // value is colored and the title keeps its layout color.
            if (reportItem.RowColor)
            {
                _valueTextView.SetTextColor(color);
                _keyTextView.SetTextColor(color);
            }
            else
            {
                _valueTextView.SetTextColor(color);
            }
        }
    }

    public class ReportImageCellViewHolder : ReportCellViewHolderBase
    {
        readonly ImageView _valueImageView;
        readonly TextView _keyTextView;

        public ReportImageCellViewHolder(View cell)
        {
            _valueImageView = cell.FindViewById<ImageView>(Resource.Id.imageViewValue);
            _keyTextView = cell.FindViewById<TextView>(Resource.Id.textViewKey);
        }

        public override void SetData(ReportCellDataContext reportItem)
        {
            _keyTextView.Text = reportItem.DisplayTitle;
            var color = AppThemeUtil.GetAppColor(reportItem.ColorName);
            // Without RowColor the title keeps its layout color. The image is never tinted.
            if (reportItem.RowColor)
            {
                _keyTextView.SetTextColor(color);
            }

            var idFildeName = AppThemeUtil.GetIconIdentifier(reportItem.IconName);
            // A resource identifier of 0 is treated as no icon, and the image is cleared so no
            // earlier icon stays visible.
            if (idFildeName == 0)
            {
                _valueImageView.SetImageDrawable(null);
            }
            else
            {
                _valueImageView.SetImageResource(idFildeName);
            }
        }
    }
}
