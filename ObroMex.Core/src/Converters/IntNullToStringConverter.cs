/*
 * Two-way binding between a nullable int and its text, with null shown as an empty string.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class IntNullToStringConverter : MvxValueConverter<int?, string>
    {
        protected override string Convert(int? value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.HasValue ? value.ToString() : "";
        }

        protected override int? ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            int? result = null;
            // Unparsable or out-of-range text, such as "" or "12a", binds back as null.
            if (Int32.TryParse(value, out int intValue))
                result = intValue;
            return result;
        }
    }
}
