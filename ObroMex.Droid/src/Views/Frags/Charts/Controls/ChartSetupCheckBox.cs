/*
 * Provides a checkbox whose background shows its state through chart drawables. On Lollipop and
 * later, Init sets a selector drawable once at construction and that selector follows the state.
 * On older versions, each change to Selected, Enabled or Checked goes through SetImage, which
 * swaps in one of three static drawables.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Graphics.Drawable;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using ObroMex.Core.Helpers;

namespace ObroMex.Droid.Views.Frags.Charts.Controls
{
    public class ChartSetupCheckBox : AppCompatCheckBox
    {
        /// <summary>
        /// Each constructor calls Init so the background is set however the view is created,
        /// including the context-and-attributes path used when inflating from layout XML.
        /// </summary>
        public ChartSetupCheckBox(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public ChartSetupCheckBox(Context context) : base(context)
        {
            Init();
        }

        public ChartSetupCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public ChartSetupCheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        void Init()
        {
            int version = (int)Build.VERSION.SdkInt;
            if (version >= (int)BuildVersionCodes.Lollipop)
            {
                SetBackgroundResource(Resource.Drawable.chart_checkbox_selector);
            }
        }

        public override bool Selected
        {
            get => base.Selected;
            set
            {
                base.Selected = value;
                // SetImage runs after the base assignment so it reads the new value.
                SetImage();
            }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                SetImage();
            }
        }

        public override bool Checked
        {
            get => base.Checked;
            set
            {
                base.Checked = value;
                SetImage();
            }
        }

        void SetImage()
        {
            int version = (int)Build.VERSION.SdkInt;
            // From Lollipop on, the selector chosen in Init already covers the states, so nothing
            // is swapped here.
            if (version >= (int)BuildVersionCodes.Lollipop)
                return;

            int chartCheckboxResource = Resource.Drawable.chart_checkbox_unselected;

            if (Selected || Checked)
                chartCheckboxResource = Resource.Drawable.chart_checkbox_selected;

            // Disabled is checked last so it wins: Checked true with Enabled false shows the
            // disabled drawable.
            if (!Enabled)
                chartCheckboxResource = Resource.Drawable.chart_checkbox_disabled;

            SetBackgroundResource(chartCheckboxResource);
        }
    }
}
