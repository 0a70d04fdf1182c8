/*
 * Builds a colored header bar in code: a RelativeLayout one fourteenth of the screen height tall,
 * holding a date label on the left and a second label pinned to the right. The constructor sizes
 * and colors the layout, then AddHeaderViews creates both labels and adds them to it. Callers set
 * the labels' text and place HeaderLayout in their own view.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ObroMex.Droid.Utiles;

namespace ObroMex.Droid.Views.Frags.SortingGate.SortingScheduler
{
    public class ScheduleCustomHeader
    {
        #region PROPERTIES
        public TextView BackToCurrentDateText { get; set; }
        public TextView DateText { get; set; }
        public RelativeLayout HeaderLayout { get; set; }
        #endregion

        public ScheduleCustomHeader(Context context)
        {
            var displayMetrics = context.Resources.DisplayMetrics;

            HeaderLayout = new RelativeLayout(context);
            // Integer division: on a display 1920 pixels high the bar is 1920 / 14 = 137 pixels
            // tall, while the width wraps its content.
            var layoutParams =
                new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, displayMetrics.HeightPixels / 14);
            HeaderLayout.LayoutParameters = layoutParams;
            HeaderLayout.SetBackgroundColor(AppThemeUtil.GetAppColor("#168C84"));

            // Must come after HeaderLayout is assigned, because AddHeaderViews adds its children
            // to it.
            AddHeaderViews(context);
        }

        private void AddHeaderViews(Context context)
        {
            // date
            DateText = new TextView(context);
            var dlayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // The margins here and below are raw pixels, not density-independent units.
            dlayoutParams.SetMargins(50, 0, 0, 0);
            DateText.LayoutParameters = dlayoutParams;
            DateText.Typeface = Typeface.CreateFromAsset(Application.Context.Assets, "Fonts/GuardianSans-Medium.otf");
            DateText.SetTextColor(Color.White);
            DateText.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
            DateText.SetSingleLine(true);
            // TextSize is in scaled pixels, so both labels follow the user's font size setting.
            DateText.TextSize = 18;
            DateText.Text = string.Empty;
            
            // back to the current date selector
            BackToCurrentDateText = new TextView(context);
            var lparams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
            lparams.AddRule(LayoutRules.AlignParentRight);
            lparams.AddRule(LayoutRules.CenterVertical);
            lparams.SetMargins(0, 0, 50, 0);
            BackToCurrentDateText.LayoutParameters = lparams;
            BackToCurrentDateText.Typeface = Typeface.CreateFromAsset(Application.Context.Assets, "Fonts/GuardianSans-Light.otf");
            BackToCurrentDateText.SetTextColor(Color.White);
            BackToCurrentDateText.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
            BackToCurrentDateText.SetSingleLine(true);
            BackToCurrentDateText.TextSize = 18;
            
            HeaderLayout.AddView(DateText);
            // Added after DateText, which fills the whole bar, so this label is drawn on top of it
            // wherever the two overlap.
            HeaderLayout.AddView(BackToCurrentDateText);
        }
    }
}
