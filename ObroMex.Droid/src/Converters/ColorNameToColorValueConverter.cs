using System;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;
using ObroMex.Droid.Utiles;

namespace ObroMex.Droid.Converters
{
    /// <summary>
    /// A colour's text ("#1999D6") as the Color that the TextColor binding sets.
    /// </summary>
    public class ColorNameToColorValueConverter : MvxValueConverter<string, Color>
    {
        protected override Color Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.GetAppColor();
        }
    }
}
