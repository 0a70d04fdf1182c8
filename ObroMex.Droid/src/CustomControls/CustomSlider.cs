/*
 * Subclasses the Syncfusion range slider and applies one fixed look from every constructor. Range
 * and value labels are hidden, the track selection and knob colours are parsed from the two hex
 * constants, ticks are inline and tooltips show on both sides. Thumb size and both track strokes
 * are also set.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Com.Syncfusion.Sfrangeslider;

namespace ObroMex.Droid.CustomControls
{
    public class CustomSlider : SfRangeSlider
    {
        private const string DEFAULT_COLOR = "#5EB7E2";
        private const string DEFAULT_KNOB_COLOR = "#1999D6";

        public CustomSlider(Context context) : base(context)
        {
            SetValues();
        }

        public CustomSlider(Context context, IAttributeSet attribute) : base(context, attribute)
        {
            SetValues();
        }

        public CustomSlider(Context context, IAttributeSet attribute, int style) : base(context, attribute, style)
        {
            SetValues();
        }

        public CustomSlider(Context context, IAttributeSet attribute, int style, int resource) : base(context, attribute, style, resource)
        {
            SetValues();
        }

        /// <summary>
        /// This runs after the base constructor has read any XML attributes, so these values
        /// replace whatever the layout set for the same properties.
        /// </summary>
        private void SetValues()
        {
            ShowRange = false;
            ShowValueLabel = false;
            TrackSelectionColor = Color.ParseColor(DEFAULT_COLOR);
            KnobColor = Color.ParseColor(DEFAULT_KNOB_COLOR);
            TickPlacement = TickPlacement.Inline;
            ToolTipPlacement = ToolTipPlacement.BothSides;
            ThumbSize = 20;
            TrackSelectionStroke = 5;
            TrackStroke = 5;
        }
    }
}
