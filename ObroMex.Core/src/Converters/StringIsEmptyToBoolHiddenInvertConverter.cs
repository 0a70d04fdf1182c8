/*
 * Yields true only for text with at least one character; null and empty give false, whitespace
 * gives true.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class StringIsEmptyToBoolHiddenInvertConverter : MvxValueConverter<string, bool>
    {
        protected override bool Convert(string value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value);
    }
}
