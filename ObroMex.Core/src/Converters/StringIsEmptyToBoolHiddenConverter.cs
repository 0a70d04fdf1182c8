/*
 * Yields true for null or empty text and false otherwise; whitespace-only text counts as
 * non-empty.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class StringIsEmptyToBoolHiddenConverter : MvxValueConverter<string, bool>
    {
        protected override bool Convert(string value, Type targetType, object parameter, CultureInfo culture) => string.IsNullOrEmpty(value);
    }
}
