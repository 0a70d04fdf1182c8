/*
 * A shader factory that returns a top-to-bottom linear gradient each time the shape is resized.
 * The color strings are converted through GetAppColor at the given stop positions, and the
 * gradient mirrors beyond its ends.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using ObroMex.Droid.Utiles;

namespace ObroMex.Droid.CustomViews
{
    public class GradientCustom :  ShapeDrawable.ShaderFactory
    {
        #region Fields

        private float[] _position;
        private string[] _colors;

        #endregion
        #region Ctors

        public GradientCustom(float[] position, string[] colors)
        {
            _colors = colors;
            _position = position;
        }

        #endregion

        #region Overrides of ShaderFactory

        public override Shader Resize(int width, int height)
        {
            // The colors are converted again on every Resize.
            var convertedColors = new int[_colors.Length];
            for (var i = 0; i < _colors.Length; i++)
            {
                convertedColors[i] = _colors[i].GetAppColor().ToArgb();
            }

            // Android requires positions to be null or the same length as the colors, so both
            // arrays passed to the constructor must match.
            return new LinearGradient(0f, 0f, 0f, height,  convertedColors,  _position, Shader.TileMode.Mirror);
        }

        #endregion
    }
}
