/*
 * Two-way binding converter between a double source and a float target.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class DoubleToFloatConverter : MvxValueConverter<double, float>
    {
        /// <summary>
        /// Narrowing cast, so precision beyond about seven significant digits is lost.
        /// </summary>
        protected override float Convert(double value, Type targetType, object parameter, CultureInfo culture) => (float)value;

        protected override double ConvertBack(float value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}
