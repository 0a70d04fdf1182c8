using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace ObroMex.Droid.Converters
{
    /// <summary>
    /// True shows the view; false removes it from the layout (Gone), not just hides it.
    /// </summary>
    public class BoolToVisibilityValueConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
