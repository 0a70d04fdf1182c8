/*
 * Static helpers for Android styling: parsing and caching colours, caching asset fonts, colouring
 * backgrounds and the status bar, and building border and gradient drawables. They also convert
 * sizes by display density and mark controls as being in error. Colours and typefaces are kept in
 * two process-wide dictionaries that are filled on first use and never cleared. Failures in
 * SetBackgroundColor and GetFont go to the resolved ILogService instead of being thrown.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using ObroMex.Droid.CustomViews;

using MvvmCross;
using MvvmCross.Platforms.Android;

namespace ObroMex.Droid.Utiles
{
    public static class AppThemeUtil
	{
		private static readonly Dictionary<string, Typeface> _fonts;

		static AppThemeUtil()
		{
			AppColors = new Dictionary<string, Color>();

			_fonts = new Dictionary<string, Typeface>();
		}

		/// <summary>
		/// Cache of parsed colours keyed by the exact string passed to GetAppColor, so "59595C" and
		/// "#59595C" are stored as two entries.
		/// </summary>
		public static Dictionary<string, Color> AppColors { get; }

		public static Color FromHexString(string hexValue, float alpha = 1.0f)
		{
			// Any "#" is stripped and one is put back in front, so "59595C" and "#59595C" both
			// parse; Color.ParseColor throws for text it can't read as a colour.
			var decValue = hexValue.Replace("#", "");
			return Color.ParseColor("#" + decValue);
		}

		/// <summary>
		/// A null or empty name gives black; any other string is parsed once, and later calls
		/// return the cached colour.
		/// </summary>
		public static Color GetAppColor(this string colorName)
		{
			if(string.IsNullOrEmpty(colorName))
			{
				return Color.Black;
			}

			if(AppColors.ContainsKey(colorName))
			{
				return AppColors[colorName];
			}

			Color color = FromHexString(colorName);
			AppColors.Add(colorName, color);

			return color;
		}

		public static void SetBackgroundColor(View view, string color)
		{
			try
			{
				var drawable = view.Background;
				// Only shape, gradient and plain colour backgrounds are recoloured; any other
				// background type, or a null one, leaves the view unchanged.
				if(drawable is ShapeDrawable shapeDrawable)
				{
					shapeDrawable.Paint.Color = GetAppColor(color);
				}
				else if(drawable is GradientDrawable gradientDrawable)
				{
					gradientDrawable.SetColor(GetAppColor(color));
				}
				else if(drawable is ColorDrawable colorDrawable)
				{
					colorDrawable.Color = GetAppColor(color);
				}
			}
			catch(Exception ex)
			{
				Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
			}
		}

		public static Typeface GetFont(string fontName)
		{
			try
			{
				// A typeface is loaded from the app's assets once per name. If loading fails,
				// nothing is cached and Typeface.Default is returned, so the next call tries
				// again.
				if (!_fonts.ContainsKey(fontName))
				{
					var typeface = Typeface.CreateFromAsset(Application.Context.Assets, fontName);
					_fonts.Add(fontName, typeface);
				}
				return _fonts[fontName];
			}
			catch(Exception ex)
			{
				Mvx.IoCProvider.Resolve<ILogService>().HandleException(ex);
				
				return Typeface.Default;
			}
		}

		public static void StatusBarHidden(Activity activity, bool isHidden)
		{
			if(activity.Window == null)
			{
				return;
			}

			if(isHidden)
			{
				activity.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
			}
			else
			{
				activity.Window.ClearFlags(WindowManagerFlags.Fullscreen);
			}
        }

		public static void SetStatusBarColor(Activity activity, string colorName = "#59595C")
		{
			if(activity.Window == null)
			{
				return;
			}

			// Window.SetStatusBarColor exists from API level 21, and the window paints the status
			// bar colour only with the DrawsSystemBarBackgrounds flag set; older versions are left
			// as they are.
			if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
			{
				activity.Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
				activity.Window.SetStatusBarColor(GetAppColor(colorName));
			}
		}

		public static int GetIconIdentifier(string iconName)
		{
			if(string.IsNullOrEmpty(iconName))
			{
				// 0 is also what GetIdentifier returns when no drawable of that name exists.
				return 0;
			}

			var globals = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>();
			return globals.ApplicationContext.Resources.GetIdentifier(iconName, "drawable", globals.ApplicationContext.PackageName);
		}

		public static Drawable GetIcon(Context context, string iconName)
		{
			var resourceId = GetIconIdentifier(iconName);
			return AppCompatDrawableManager.Get().GetDrawable(context, resourceId);
		}

		public static void AddGradientBackGround(this View view)
		{
			// GradientCustom serves as the shader factory of a rectangular PaintDrawable, so the
			// gradient is built for the drawable's size once it is laid out.
			var gradientCustom = new GradientCustom(AppConsts.Colors.BackgroundGradientPosition, AppConsts.Colors.BackgroundGradientColor);

			var drawableBackground = new PaintDrawable();
			drawableBackground.Shape = new Android.Graphics.Drawables.Shapes.RectShape();
			drawableBackground.SetShaderFactory(gradientCustom);

			view.Background = drawableBackground;
		}

		public static SpannableString SetUnderlineText(string text)
		{
			var spannableString = new SpannableString(text);
			spannableString.SetSpan(new UnderlineSpan(), 0, text.Length, 0);

			return spannableString;
		}

		public static double GetDeviceDensityValue(Context context)
		{
			// Density is taken relative to 1.5 times the 160 dpi baseline, e.g. 480 dpi gives 480
			// / 160 / 1.5 = 2.0, and 240 dpi gives 1.0.
			return (float)((int)context.Resources.DisplayMetrics.DensityDpi / 160f / 1.5);
		}

		public static LayerDrawable GetBorders(Color backgroundColor, Color leftBorderColor, Color topBorderColor, Color rightBorderColor, Color bottomBorderColor, int leftBorder, int topBorder, int rightBorder, int bottomBorder)
		{
			var backgroundColorDrawable = new ColorDrawable(backgroundColor);

			var leftColorDrawable = new ColorDrawable(leftBorderColor);
			var topColorDrawable = new ColorDrawable(topBorderColor);
			var rightColorDrawable = new ColorDrawable(rightBorderColor);
			var bottomColorDrawable = new ColorDrawable(bottomBorderColor);

			// Layers are painted in array order, each inset so it covers the earlier ones except
			// along one edge. The left colour survives in a strip leftBorder wide, the top, right
			// and bottom colours in their own edge strips, and the background fills the middle
			// inset by all four widths; a width of 0 hides that edge.
			var drawable = new LayerDrawable(new Drawable[] { leftColorDrawable, topColorDrawable, rightColorDrawable, bottomColorDrawable, backgroundColorDrawable });
			drawable.SetLayerInset(0, 0, 0, rightBorder, 0);
			drawable.SetLayerInset(1, leftBorder, 0, 0, bottomBorder);
			drawable.SetLayerInset(2, leftBorder, topBorder, 0, 0);
			drawable.SetLayerInset(3, leftBorder, topBorder, rightBorder, 0);
			drawable.SetLayerInset(4, leftBorder, topBorder, rightBorder, bottomBorder);

			return drawable;
		}

		public static void SetScrollableCompat(GridView gridView, bool value)
		{
			// NestedScrollingEnabled is set only from API level 21; on older versions the call
			// does nothing.
			if ((int)Android.OS.Build.VERSION.SdkInt < 21)
			{
				return;
			}
			gridView.NestedScrollingEnabled = value;
		}

		public static void SetMargin(this View view, int? left = null, int? top = null, int? right = null, int? bottom = null)
		{
			// Views whose layout parameters carry no margins are left untouched.
			if (!(view.LayoutParameters is ViewGroup.MarginLayoutParams marginLayoutParams))
			{
				return;
			}

			// A null side keeps its current margin; a given value is scaled through ConvertPxToDP,
			// e.g. 8 at density 2.0 becomes 16.
			var leftMargin = left == null ? marginLayoutParams.LeftMargin : ConvertPxToDP(view.Context, (int)left);
			var topMargin = top == null ? marginLayoutParams.TopMargin : ConvertPxToDP(view.Context, (int)top);
			var rightMargin = right == null ? marginLayoutParams.RightMargin : ConvertPxToDP(view.Context, (int)right);
			var bottomMargin = bottom == null ? marginLayoutParams.BottomMargin : ConvertPxToDP(view.Context, (int)bottom);

			marginLayoutParams.SetMargins(leftMargin, topMargin, rightMargin, bottomMargin);
			view.LayoutParameters = marginLayoutParams;
		}

		public static int ConvertPxToDP(Context context, int px)
		{
			var scale = context.Resources.DisplayMetrics.Density;
			// Multiplies by the display density and adds 0.5 before truncating, rounding to the
			// nearest whole pixel, e.g. 3 at density 1.5 gives (int)(4.5 + 0.5) = 5.
			return (int)(((px) * scale) + 0.5f);
		}

		public static void SetErrorControl(this View control, bool hasError)
		{
			if(control == null)
			{
				return;
			}

			// Date-time pickers show the error state themselves; CustomEditText and every other
			// view get their background swapped between an error and a normal drawable.
			if (control is CustomDateTimePickerControl customDateTimePickerControl)
			{
				customDateTimePickerControl.HasError = hasError;
			}
			else if(control is CustomEditText)
			{
				control.SetBackgroundResource(hasError ? Resource.Drawable.search_background_desktop_error : Resource.Drawable.search_background_desktop);
			}
			else 
			{
				control.SetBackgroundResource(hasError ? Resource.Drawable.erroController : Resource.Drawable.transparentController);
			}

			// Focus is requested in both states, so clearing an error also moves focus to this
			// control.
			control.RequestFocus();
		}

		public static void SetKeyboardType(this EditText editText, NumericType numericType)
		{
			// Any other NumericType value leaves the input type as it was.
			switch (numericType)
			{
				case NumericType.Intger:
					editText.InputType = Android.Text.InputTypes.ClassNumber;
					break;

				case NumericType.Double:
					editText.InputType = Android.Text.InputTypes.NumberFlagDecimal | Android.Text.InputTypes.ClassNumber;
					break;
			}
		}

		public static void SetColorFilterCompat(this Drawable drawable, Color color, PorterDuff.Mode mode = null)
		{
			if(drawable != null)
			{
				// Null drawables are ignored; without a mode, the colour is applied with SrcAtop,
				// which tints only the drawable's non-transparent pixels.
				drawable.SetColorFilter(color, mode ?? PorterDuff.Mode.SrcAtop);
			}
		}
    }
}
