/*
 * Draws a footer decoration only while the view is not selected: a grey strip along the bottom and
 * a red right triangle in the bottom-right corner. Both sizes come from the height. The strip is
 * Height/5.5 tall and the triangle's legs are three times that. In read-only mode the strip is
 * skipped and the triangle sits on the bottom edge. Setting IsSelected or IsReadOnly invalidates
 * the view so OnDraw runs again.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Support.V4.Content;

namespace ObroMex.Droid.CustomControls
{
    public class NewbornDetailsButtonFooterView : View
    {
        private bool _isSelected = false;
        private bool _isReadOnly = false;

        #region LifeСycle
        public NewbornDetailsButtonFooterView(Context context) : this(context, null)
        {
        }

        public NewbornDetailsButtonFooterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {

        }
        #endregion

        #region Properties
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                Invalidate();
            }
        }
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                _isReadOnly = value;
                Invalidate();
            }
        }
        #endregion

        #region  Methods
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // When the view is selected, nothing beyond the base drawing appears.
            if (IsSelected)
            {
                return;
            }

            //Colors
            Color color = new Color(ContextCompat.GetColor(Context, Resource.Color.grey_button));
            Color colorTri = new Color(ContextCompat.GetColor(Context, Resource.Color.red));

            //Artibutests Default
            int y = ((int)(Height / 5.5));
            // For example, a height of 110 gives a strip height y of 20 and a triangle leg x of
            // 60.
            int x = y * 3;

            //DrawDefaults
            var paint = new Paint { Color = color };
            paint.SetStyle(Paint.Style.Fill);
            paint.AntiAlias = true;

            if (!_isReadOnly)
            {
                canvas.DrawRect(new Rect(0, Height - y, Width, Height), paint);
            }
            else
            {
                // With y set to 0, the triangle path below starts at the bottom edge instead of on
                // top of the strip.
                y = 0;
            }

            //Draw triangle
            paint.Color = colorTri;

            //Path
            var path = new Path();
            // The three corners are (W, H−y), (W−x, H−y) and (W, H−y−x), so the right angle sits
            // at the right edge just above the strip. With W 300, H 110, y 20 and x 60 the corners
            // are (300,90), (240,90) and (300,30).
            path.MoveTo(Width, Height - y);
            path.LineTo(Width - x, Height - y);
            path.LineTo(Width, Height - x - y);
            path.LineTo(Width, Height - y);
            path.Close();

            canvas.DrawPath(path, paint);
        }
        #endregion
    }
}
