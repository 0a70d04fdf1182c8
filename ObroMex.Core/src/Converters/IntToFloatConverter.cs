/*
 * Two-way binding converter between an int source and a float target.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class IntToFloatConverter : MvxValueConverter<int, float>
    {
        protected override float Convert(int value, Type targetType, object parameter, CultureInfo culture) => value;

        /// <summary>
        /// The cast truncates toward zero, e.g. 2.9 gives 2 and -2.9 gives -2.
        /// </summary>
        protected override int ConvertBack(float value, Type targetType, object parameter, CultureInfo culture) => (int)value;
    }
}
