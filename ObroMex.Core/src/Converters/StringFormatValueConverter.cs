/*
 * Appends the converter parameter to the bound text, e.g. "5" with " kg" gives "5 kg"; nulls add
 * nothing.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class StringFormatValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture) => $"{value}{parameter}";
    }
}
