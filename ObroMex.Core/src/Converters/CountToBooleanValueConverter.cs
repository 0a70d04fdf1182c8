/*
 * Maps a nullable count to true only when it is above zero; null, zero and negatives give false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace ObroMex.Core.Converters
{
    public class CountToBooleanValueConverter : MvxValueConverter<int?, bool>
    {
        protected override bool Convert(int? value, Type targetType, object parameter, CultureInfo culture) => value.HasValue && value > 0;
    }
}
